/*
 * Plays the sound once, when this object's z falls below the ball's z plus playDistance, then
 * destroys this component so the check stops.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

    public AudioSource sound;

    public float playDistance;

    Transform ballPosition;

    void Start()
    {
        ballPosition = GlobalValues.MainValues.ball;
    }

	void Update () {
        if (transform.position.z < ballPosition.position.z + playDistance) {
            sound.Play();
            Destroy(this);
        }
	}
}
