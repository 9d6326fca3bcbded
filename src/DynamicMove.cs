/*
 * Forwards a move by an x, z offset to the laser block or turret coroutine chosen by type. Any
 * other value, including None, does nothing.
 */
using UnityEngine;

public enum DynamicType { LaserBlock = 0, Turret = 1, None = 2 }
public class DynamicMove : MonoBehaviour
{
    public LaserBlock laser;
    public Turret turret;
    public byte type = (byte)DynamicType.LaserBlock;

    public void Trigger(bool falling, int x, int z)
    {
        switch (type)
        {
            case (int)DynamicType.LaserBlock:
                StartCoroutine(laser.DynamicUpdate(falling, x, z));
                break;
            case (int)DynamicType.Turret:
                StartCoroutine(turret.DynamicUpdate(falling, x, z));
                break;
        }
    }
}
