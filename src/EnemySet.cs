/*
 * Serializable record pairing an ID and collision ID with an instance and modifiers.
 */
using UnityEngine;

[System.Serializable]
public class EnemySet
{
    public int ID;
    public int collisionID;
    public GameObject instance;
    public Modifiers mod;
}
