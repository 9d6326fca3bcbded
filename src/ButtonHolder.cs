using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A selection button of the editor: option buttonID of block editor (0 ground, 1 enemies, 2 items).
/// </summary>
public class ButtonHolder : MonoBehaviour
{
    public byte editor;
    public int buttonID;
    public Button button;
    public Image optionalImage;
    public bool mult;

    /// <summary>
    /// Resets the button's look; an option with several selections is tinted so it shows that a
    /// second click opens them.
    /// </summary>
    public void Selectable(byte block)
    {
        ColorBlock colors = ColorBlock.defaultColorBlock;
        if (mult)
        {
            colors.normalColor = new Color(0.8f, 0.9f, 1f);
        }
        button.colors = colors;
        button.interactable = true;
    }

    /// <summary>
    /// In the multi-selection panel the button picks its selection, elsewhere its option.
    /// </summary>
    public void Click()
    {
        InternalSelection panel = GetComponentInParent<InternalSelection>();
        if (panel != null)
        {
            panel.Trigger(buttonID);
            return;
        }
        GetComponentInParent<EditorSelectionMenu>().ButtonTrigger(editor, buttonID);
    }
}
