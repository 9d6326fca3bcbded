using UnityEngine;

/// <summary>
/// Plays animationName on controller, its normalized time following the ball from focalOffset
/// before startPosition (0) to startPosition (1).
/// </summary>
public class Animation : MonoBehaviour
{
    public Animator controller;
    public string animationName;
    public float startPosition;
    public float focalOffset = 10f;

    void Update()
    {
        if (controller == null || GlobalValues.MainValues.ball == null) return;
        float time = Mathf.InverseLerp(startPosition - focalOffset, startPosition, GlobalValues.MainValues.ball.position.z);
        controller.speed = 0;
        controller.Play(animationName, 0, time);
    }
}
