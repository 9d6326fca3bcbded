using UnityEngine;

/// <summary>
/// Only holds the anim transform reference; it has no behaviour of its own.
/// </summary>
public class Turn : MonoBehaviour
{
    public Transform anim;
}
