/*
 * Serializable grouping of the progress, camera and ball transforms for inspector assignment.
 */
using UnityEngine;

[System.Serializable]
public class Transforms
{
    public Transform progress;
    public Transform camera;
    public Transform ball;
}
