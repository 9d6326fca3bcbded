/*
 * Serializable holder of shadow renderers, a delete position and material indices.
 */
using UnityEngine;

[System.Serializable]
public class EnemyObjDefinitions {
    public MeshRenderer[] shadow;
    public float deletePos;
    public int[] materialIndex = new int[1];
}
