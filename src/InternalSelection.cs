/*
 * Popup for choosing an item to place. TriggerMenu blocks editor interaction, scrolls the list to
 * the top, and fills one button per selection while hiding the rest. Trigger passes the chosen ID
 * and editor type to editorCore, unblocks interaction and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class InternalSelection : MonoBehaviour
{
    public GameObject panel;
    public RectTransform content;
    public GameObject[] buttons;

    public Editor1 editorCore;

    EditorSelectionMenu.ButtonCapsule.Capsules options;
    byte editorType;

    public void Trigger (int buttonID)
    {
        editorCore.canBuild = editorType;
        editorCore.placementIndex = buttonID;
        editorCore.cantInteract = false;

        panel.SetActive(false);
    }

    public void TriggerMenu(EditorSelectionMenu.ButtonCapsule.Capsules ids, byte editor)
    {
        editorCore.cantInteract = true;
        editorType = editor;

        panel.SetActive(true);
        // Resets the scroll to the top each time the menu opens.
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0);
        options = ids;

        for(int i = 0; i < buttons.Length; i++)
        {
            // Buttons beyond options.selections.Length are hidden. If there are more selections
            // than buttons, the extra selections are not shown.
            if(i < options.selections.Length)
            {
                buttons[i].SetActive(true);
                ButtonHolder holder = buttons[i].GetComponent<ButtonHolder>();
                holder.optionalImage.sprite = options.selections[i].icon;
                holder.editor = editor;
                holder.buttonID = options.selections[i].ID;
            }
            else
            {
                buttons[i].SetActive(false);
            }
        }
    }
}
