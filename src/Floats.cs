/*
 * Serializable holder for one float, deletePos, which defaults to -10.
 */
using UnityEngine;
using System;

[Serializable]
public class Floats
{
    public float deletePos = -10;
}
