/*
 * Animates the three main menu buttons. One second after start, a DropEasing moves each button's
 * horizontal base from 0 to 420, each button 0.1 seconds behind the one before. Every frame,
 * Update adds a cosine sway to these bases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public RectTransform playButton;
    public RectTransform optionButton;
    public RectTransform quitButton;

    [Header ("Settings")]
    public bool restart;
    public float startPos;

    public float elasticity = 0.7f;
    public float gravity = 5000f;
    public float nMax = 9f;
    public float distancing = 1f;
    
    public float endPos = 3f;
    public float endTrimmer;
    public GameObject referenceObject;
    public float delay = 1f;

    DropEasing easing = new DropEasing (0.7f, 5000f, 9f, 1);
    private Coroutine testAnim;
    float playPos;
    float optionPos;
    float quitPos;

    void Start () {
        StartCoroutine (ShowMainButtons ());   
    }

    void Update () {
        if (restart) {
            // Setting restart in the inspector runs the entry again, stopping the previous run
            // started this way.
            if (testAnim != null) {
                StopCoroutine (testAnim);
            }
            testAnim = StartCoroutine (ShowMainButtons ());
            restart = false;
        }

        // The sway is ±10 units, and each button is 0.75 radians behind the one above, so they
        // ripple.
        playButton.anchoredPosition = new Vector2 (playPos + Mathf.Cos (Time.time) * 10f, playButton.anchoredPosition.y);
        optionButton.anchoredPosition = new Vector2 (optionPos + Mathf.Cos (Time.time + 0.75f) * 10f, optionButton.anchoredPosition.y);
        quitButton.anchoredPosition = new Vector2 (quitPos + Mathf.Cos (Time.time + 1.5f) * 10f, quitButton.anchoredPosition.y);
    }

    IEnumerator ShowMainButtons () {
        yield return new WaitForSeconds (1f);

        DropEasing easing = new DropEasing (0.5f, 12000f, 4f, 0.25f);

        float timer = 0;
        while (timer < 1) {
            // Negative times for the later buttons give their delay, and the loop ends once timer
            // reaches 1.
            playPos = easing.GetAnimationEasing (0f, 420f, timer);
            optionPos = easing.GetAnimationEasing(0f, 420f, timer - 0.1f);
            quitPos = easing.GetAnimationEasing (0f, 420f, timer - 0.2f);
            timer += Time.deltaTime;
            yield return null;
        }
    }
}
