/*
 * Serializable inspector records for a tile material with its delete position, and for a tile
 * set's colour, id, prefabs and spawn points.
 */
using UnityEngine;

[System.Serializable]
public class TileObjDefinitions
{
    public Material material;
    public float deletePos;
}

[System.Serializable]
public class TileSet
{
    public Color tileColor;
    public int ID;
    public GameObject[] tile;
    public Transform generateTransform;
    public Transform colisionSpawn;
}
