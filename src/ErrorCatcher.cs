/*
 * Keeps one persistent instance that listens to Unity's log, appends each reported message and
 * stack trace to an in-memory log, and slides an alert button into view. Later instances destroy
 * themselves in Start. SaveLog writes the collected log to LastLog.txt in the persistent data
 * path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ErrorCatcher : MonoBehaviour
{
    public static ErrorCatcher MainCatcher;

    public Text textOutput, tile;
    public Gradient gradi;
    public RectTransform button;
    string completeLog = "--==LogStart==--\n";
    bool active;

    void Start()
    {
        if (MainCatcher != null)
        {
            Destroy(gameObject);
            return;
        }
        MainCatcher = this;
        DontDestroyOnLoad(gameObject);
        Application.logMessageReceived += Receive;
    }
    private string lastAlertMessage;

    void Receive(string condition, string stackTrace, LogType type)
    {
        // Every type except Warning and Assert passes, so plain Log messages raise alerts as well
        // as errors and exceptions.
        if (type != LogType.Warning && type != LogType.Assert)
        {
            string message = condition + "\n\n" + stackTrace;
            completeLog += "\nErrorSplit--\n" + condition + "\n" + stackTrace;
            Alert("An Unexpected error has occurred.", message, 0);
        }
    }

    public void Alert(string alertTitle = "An Unexpected error has occurred.", string alertMessage = "Unknow Error", byte alertType = 0)
    {
        // Repeating the last message does not show the button again.
        if (alertMessage != lastAlertMessage)
        {
            StartCoroutine(ShowButton());
            textOutput.text = alertMessage;
            lastAlertMessage = alertMessage;
        }
    }

    public void SaveLog()
    {
        File.WriteAllText(Application.persistentDataPath + "/LastLog.txt", completeLog);
    }

    public void Hide()
    {
        button.gameObject.SetActive(false);
    }


    System.Collections.IEnumerator ShowButton()
    {
        // The active flag stops overlapping calls from running two slides.
        if (active) yield break;
        float t = 0;
        while (t < 3) 
        {
            active = true;
            t += Time.deltaTime;
            // Slides from y 30 to -30 over the first 0.5 s, holds, then slides back between 2.5
            // and 3 s; at t 0.25, y is 0.
            button.anchoredPosition = Vector2.Lerp(new Vector2(0, 30), new Vector2(0, -30), Mathf.InverseLerp(0, 0.5f, t));
            if (t > 2)
                button.anchoredPosition = Vector2.Lerp(new Vector2(0, -30), new Vector2(0, 30), Mathf.InverseLerp(2.5f, 3, t));
            yield return null;
        }
        active = false;
    }
}
