/*
 * Holds references to one EnemyObjDefinitions and one TileObjDefinitions on a scene component.
 */
using UnityEngine;

public class ObjDefinitions : MonoBehaviour {

	public EnemyObjDefinitions enemySe;
	public TileObjDefinitions tileSe;
}
