using UnityEngine;

/// <summary>
/// Rolls the level: moves the progress object, with the ball and the camera under it, forward at
/// levelSpeed times MainValues.speedtime while the level is started and rolling. While the mouse
/// is held the ball's x follows "Mouse X" times the "Sensibility" setting, kept on the lanes.
/// </summary>
public class ProgressTracking : MonoBehaviour
{
    public float levelSpeed = 8f;
    public bool rolling = true;
    public Transform ball;
    public float laneLimit = 2f;

    bool started;
    bool steering = true;
    Vector3 ballStart;

    void Start()
    {
        ballStart = ball.localPosition;
        SetStart();
    }

    void SetStart()
    {
        Vector3 p = transform.position;
        p.z = GlobalValues.MainValues.startPos;
        transform.position = p;
        ball.localPosition = ballStart;
    }

    public void StartLevel()
    {
        started = true;
        rolling = true;
        steering = true;
    }

    /// <summary>
    /// 2 lose: the level stops. 3 restart: back to the start, waiting for StartLevel. 4 win:
    /// steering is off and the ball rolls on.
    /// </summary>
    public void ProcessLevel(int state)
    {
        switch (state)
        {
            case 2:
                started = false;
                break;
            case 3:
                started = false;
                steering = true;
                SetStart();
                break;
            case 4:
                steering = false;
                rolling = true;
                break;
        }
    }

    void Update()
    {
        if (!started || !rolling)
        {
            return;
        }
        transform.position += Vector3.forward * levelSpeed * GlobalValues.MainValues.speedtime * Time.deltaTime;
        if (steering && Input.GetMouseButton(0))
        {
            Vector3 p = ball.localPosition;
            p.x = Mathf.Clamp(p.x + Input.GetAxis("Mouse X") * PlayerPrefs.GetFloat("Sensibility"), -laneLimit, laneLimit);
            ball.localPosition = p;
        }
    }
}
