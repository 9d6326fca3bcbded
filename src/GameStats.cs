/*
 * Sets up and runs one play session of a level. Start copies scene references and saved options
 * from GlobalValues.MainValues into place, applies the time scale, shows or hides the HUD and FPS
 * label, and registers the camera shake before other code uses it. Update counts frames and reads
 * input: a left click calls StartGame, Escape calls Restart, and Return loads scene index 1. The
 * runing flag lets StartGame run only once until Restart clears it. Loose and Win set the global
 * flags and report to progressTracking, while Check redraws the FPS label once per second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStats : MonoBehaviour
{
    public Text fps, warnings;
	public AudioSource music;
	public Shake shakeMain;
	public ProgressTracking progressTracking;
	public TriggerEvents triggerEvent;
	public TileGenerator tileGen;
	public FilterManager filterManager;

	//Assignables
	public Transforms transforms;
	public GameEvents gameEvents;
	public UIController ct;
    public MeshRenderer ballRenderer;
    public Floats floats;

	public AnimationCurve[] curves;
	public GameObject particleEffect, canvasUI;
	public Gradient warningFade;

	//Public values
	public float gameSpeed, levelSpeed, width, height, result;
    /// <summary>
    /// Set by StartGame and cleared only by Restart, so after a loss or a win further clicks do
    /// nothing until the level is restarted.
    /// </summary>
    bool runing;
    public bool changeSpeed = false;

	//Private values
	int frames;

	public ParticleSystem portalStart;
	public GameObject Ball;

	// Use this for initialization
	void Start ()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
        
		GlobalValues.MainValues.levelProgress = transforms.progress;
		GlobalValues.MainValues.camera = transforms.camera;
		GlobalValues.MainValues.ball = transforms.ball;
		GlobalValues.MainValues.deletePos = floats.deletePos;
		// Aspect ratio as a float. The cast comes before the division so that 1920x1080 gives
		// 1.777… and not the integer 1.
		GlobalValues.MainValues.widthSize = (float)Screen.width/Screen.height;
		GlobalValues.MainValues.curves = curves;

		// The global speed is applied at load, and the changeSpeed path in Update can override it
		// later.
		Time.timeScale = GlobalValues.MainValues.gameSpeed;

		fps.gameObject.SetActive(GlobalValues.MainValues.showFPS);

		canvasUI.SetActive (GlobalValues.MainValues.useHud);
		gameEvents.Invencible = GlobalValues.MainValues.invencible;

		// Must be set before StartGame or Restart, because both call ExecuteAction through this
		// global reference.
		GlobalValues.InvokeEvents.CameraShake = shakeMain;

		fps.text = "FPS: 0";

		// Check first runs one second after start and then every second, so frames holds the
		// number of frames in the last second.
		InvokeRepeating ("Check", 1, 1);
	}

	void Update ()
	{
		frames++;
		result = width / height;

		if (Input.GetKeyDown (KeyCode.Escape)) Restart () ;

        // Every left click comes here, and StartGame returns at once while a run is in progress.
        if (Input.GetMouseButtonDown(0))
        {
            StartGame();
        }

		if (Input.GetKeyDown (KeyCode.Return))
		{
			SceneManager.LoadScene(1);
		}

        // A one-shot flag. Whatever sets gameSpeed also sets this, and the new value is applied on
        // the next frame before the flag is cleared.
        if (changeSpeed)
        {
            Time.timeScale = gameSpeed;
            changeSpeed = false;
        }
	}

	public void StartGame ()
	{
        if (runing) return;
        GlobalValues.MainValues.loose = false;
        ballRenderer.enabled = true;

		// In preview mode gameEvents stays disabled and no portal particles are emitted.
		if (!GlobalValues.MainValues.preview)
		{
			gameEvents.enabled = true;
			portalStart.Emit(30);
		}

		progressTracking.StartLevel ();
        // Seeks the music to match the level's start offset. For example, startPos 50 with
        // levelSpeed 10 starts the track at 5 seconds.
        music.time = GlobalValues.MainValues.startPos / levelSpeed;
        GlobalValues.InvokeEvents.CameraShake.ExecuteAction(1);
        music.Play ();
		ct.StartPlay (false);
        runing = true;
	}

	/// <summary>
	/// Stops the music but leaves runing set, so a click cannot start a new run until Restart is
	/// called.
	/// </summary>
	public void Loose ()
	{
		music.Stop ();
		GlobalValues.MainValues.loose = true;
		progressTracking.ProcessLevel (2);
	}
    
	public void Quit ()
	{
		if (GlobalValues.MainValues.editor) SceneManager.LoadScene(2);
		else SceneManager.LoadScene(0);
	}

	public void Restart ()
	{
		// Clearing runing first is what lets the next click reach StartGame again.
		runing = false;
		GlobalValues.MainValues.loose = false;
		GlobalValues.MainValues.win = false;
        progressTracking.ProcessLevel (3);
		gameEvents.enabled = false;
		gameEvents.RestoreCollisions ();

		tileGen.Restart ();
		music.Stop ();

		GlobalValues.InvokeEvents.CameraShake.ExecuteAction(2);
		gameEvents.RestartTheme ();

		gameEvents.superjumpEffect.SetActive (false);
		gameEvents.flyEffect.SetActive (false);
		gameEvents.fly_window.SetActive (false);
		
		filterManager.DisableAll();
		triggerEvent.Restart();
	}

	public void Win ()
	{
		GlobalValues.MainValues.win = true;
		progressTracking.ProcessLevel (4);
	}

	void Test ()
	{
		GlobalValues.InvokeEvents.CameraShake.SetShake(3, 1, 1);
	}

	/// <summary>
	/// Colors the label by frames counted in the last second: 30 or more is green, 25 to 29 is
	/// yellow and below 25 is red. For example, 27 gives yellow. The counter is then reset for the
	/// next second.
	/// </summary>
	void Check ()
	{
		Color c = new Color (1, 0.2f, 0.2f, 1);
		if (frames >= 30) c = new Color (0.2f, 1, 0.2f, 1);
		else if (frames >= 25) c = new Color (1, 1, 0.2f, 1);
		fps.color = c;
		fps.text = string.Format("FPS: <color=#333333ff>{0}</color>", frames );
		frames = 0;
	}
}
