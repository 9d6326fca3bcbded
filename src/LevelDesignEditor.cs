/*
 * Fills a list with one button per design choice for an option, always starting with a "Default"
 * entry of design 0 and then adding the options the current theme allows.
 */
using System.Linq;
using UnityEngine;

public class LevelDesignEditor : MonoBehaviour
{
	public DesignSettings[] settings;

	public GameObject buttonReference;

	public GameObject optionList;

	private int currentThemeID = -1;

	private int capsuleID = -1;

	public void UpdateTheme(int theme, int capsuleID)
	{
		currentThemeID = theme;
		this.capsuleID = capsuleID;
	}

	public void SelectOpion(int optionID)
	{
		foreach (Transform child in optionList.transform)
		{
			Destroy(child.gameObject);
		}
		Instantiate(buttonReference, optionList.transform).GetComponent<DesignSelectorButtonManager>().SetInfo(byte.Parse($"{optionID}"), 0, capsuleID, "Default");
		foreach (DesignCapsule designCapsule in settings[optionID].options)
		{
			// A negative theme ID, the initial value before UpdateTheme is called, shows every
			// option regardless of allowedThemes.
			if (designCapsule.allowedThemes.Contains(currentThemeID) || currentThemeID < 0)
			{
				Instantiate(buttonReference, optionList.transform).GetComponent<DesignSelectorButtonManager>().SetInfo(byte.Parse($"{optionID}"), designCapsule.DesignID, capsuleID, designCapsule.capsuleName);
			}
		}
	}
}
