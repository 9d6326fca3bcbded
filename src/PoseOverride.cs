/*
 * Serializable start position and rotation, both zero by default, tagged with an index.
 */
using UnityEngine;

[System.Serializable]
public class PoseOverride {
    public int index;
    public Vector3 startPos = Vector3.zero;
    public Vector3 startRotation = Vector3.zero;
}
