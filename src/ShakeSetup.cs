/*
 * Serializable shake parameters: the frames to play on, plus strength, distance offset and speed.
 */
using UnityEngine;

[System.Serializable]
public class ShakeSetup {

    public int[] playOnFrame;

    public float strength = 1;
    public float distanceOffset = 0.45f;
    public float speed = 1;
}
