/*
 * Holds serializable position, rotation, scale and animation offsets. Scale defaults to one, which
 * leaves scale unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class Modifiers
{
    public Vector3 positionOffset;
    public Vector3 rotationModifier;
    public Vector3 scaleModifier = Vector3.one;
    public float animationOffset;
}
