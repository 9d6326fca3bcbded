/*
 * Toggles the twist effect on the filter held by EditorFilterSettings and recolours its indicator
 * green when on and red when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorTwist : MonoBehaviour
{
    public EditorFilterSettings filterEditor;
    FilterCapsule editingFilter;

    public Image Twist;

    public void Edit()
    {
        editingFilter = filterEditor.editingFilter;
        editingFilter.useTwist = !editingFilter.useTwist;

        if (editingFilter.useTwist)
            Twist.color = new Color(0.4f, 1, 0.4f);
        else
            Twist.color = new Color(1, 0.4f, 0.4f);
    }
}
