/*
 * Loads the stored sensitivity and name into the settings UI and saves changes straight to
 * PlayerPrefs. Start also locks the screen to landscape.
 */
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.UI;

public class MenuSettings : MonoBehaviour
{
    public GameObject nameInput;
    public GameObject[] names;
    public Slider sensibility;
    public Text senseIndicator;
    public Text playerName;

    private void Start()
    {
        LoadSettings();
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    private void Update()
    {
        // names[0] shows in portrait and names[1] in landscape. A square screen hides both.
        names[0].SetActive(Screen.width < Screen.height);
        names[1].SetActive(Screen.width > Screen.height);
    }

    private void LoadSettings()
    {
        // A missing key reads as 0, so first runs and values below 1 get 1.
        if (PlayerPrefs.GetFloat("Sensibility") < 1f)
        {
            PlayerPrefs.SetFloat("Sensibility", 1.0f);
        }

        Debug.Log(PlayerPrefs.GetString("UserName").Length);

        sensibility.value = PlayerPrefs.GetFloat("Sensibility");
        playerName.text = PlayerPrefs.GetString("UserName");
        senseIndicator.text = string.Format("Sensibility: {0}", PlayerPrefs.GetFloat("Sensibility"));
    }

    public void SetSensibility(float sense)
    {
        PlayerPrefs.SetFloat("Sensibility", sense);
        senseIndicator.text = string.Format("Sensibility: {0}", sense);
    }

    public void SetName(string name)
    {
        PlayerPrefs.SetString("UserName", name);
    }
}
