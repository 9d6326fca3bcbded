/*
 * Each frame, moves the grid so its z equals the camera's rounded z plus 0.5.
 */
using UnityEngine;

public class GridAlign : MonoBehaviour
{
	public Transform mainCamera, grid;

	void Update ()
	{
		Vector3 position = grid.position;
		position.z = Mathf.Round(mainCamera.position.z) + 0.5f;
		grid.position = position;
	}
}
