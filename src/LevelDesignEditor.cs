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
		foreach (Transform item in optionList.transform)
		{
			Object.Destroy(item.gameObject);
		}
		Object.Instantiate(buttonReference, optionList.transform).GetComponent<DesignSelectorButtonManager>().SetInfo(byte.Parse($"{optionID}"), 0, capsuleID, "Default");
		DesignCapsule[] options = settings[optionID].options;
		foreach (DesignCapsule designCapsule in options)
		{
			if (designCapsule.allowedThemes.Contains(currentThemeID) || currentThemeID < 0)
			{
				Object.Instantiate(buttonReference, optionList.transform).GetComponent<DesignSelectorButtonManager>().SetInfo(byte.Parse($"{optionID}"), designCapsule.DesignID, capsuleID, designCapsule.capsuleName);
			}
		}
	}
}
