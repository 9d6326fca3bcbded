/*
 * Serializable list of design options, each a DesignCapsule.
 */
using System;

[Serializable]
public class DesignSettings
{
    public DesignCapsule[] options;
}
