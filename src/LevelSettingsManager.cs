/*
 * Binds the level settings window to editor.levelSettings, the header fields by index: 1 name, 3
 * password, 4 speed and 8 start portal.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSettingsManager : MonoBehaviour
{
	public Editor1 editor;

	public EditorThemeSettings ets;

	[Space]
	public GameObject mainWindow;

	public InputField levelName;

	public InputField levelSpeed;

	public Slider speedSlider;

	public GameObject portalCheckmark;

	public void SetSettings()
	{
		levelName.text = editor.levelSettings[1];
		levelSpeed.text = editor.levelSettings[4];
		// Commas are turned into dots before parsing, so a speed saved as "7,5" still sets the
		// slider to 7.5.
		speedSlider.value = float.Parse(editor.levelSettings[4].Replace(',', '.'), GlobalValues.MainValues.GetCI());
		portalCheckmark.SetActive(editor.levelSettings[8] == "true");
	}

	public void ShowWindow(bool enable)
	{
		mainWindow.SetActive(enable);
	}

	public void SetName(string name)
	{
		editor.levelSettings[1] = name;
	}

	public void SetLevelSpeed(string speed)
	{
		// Text that does not parse keeps the slider's current value. The speed is then clamped to
		// 6 to 12.5 and stored with three decimals, so "20" becomes "12.500".
		float newSpeed = float.TryParse(speed, out float typed) ? typed : speedSlider.value;
		newSpeed = Mathf.Clamp(newSpeed, 6f, 12.5f);
		levelSpeed.text = newSpeed.ToString("0.000");
		speedSlider.value = float.Parse(newSpeed.ToString("0.000"));
		editor.levelSettings[4] = newSpeed.ToString("0.000");
	}

	public void SetLevelSpeed(float speed)
	{
		levelSpeed.text = speed.ToString("0.000");
		editor.levelSettings[4] = speed.ToString("0.000");
	}

	public void SetPassword(string password)
	{
		editor.levelSettings[3] = password;
	}

	public void LoadGame()
	{
		GlobalValues.MainValues.editor = true;
		GlobalValues.MainValues.startPos = 0f;
		GlobalValues.MainValues.preview = false;
		SceneManager.LoadScene(1);
	}

	public void SetTheme()
	{
		ets.EditTheme(-1);
	}

	private void Update()
	{
	}
}
