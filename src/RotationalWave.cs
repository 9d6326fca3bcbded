/*
 * Rocks the object about local z between -35 and 35 degrees, one cycle every 2π/1.5 ≈ 4.2 s,
 * counted from Start.
 */
using UnityEngine;

public class RotationalWave : MonoBehaviour {
	
	float degrees = 35;
	float startTime;
	
	void Start(){
		startTime = Time.time;
	}
	
	
	void Update () {
		Vector3 euler = transform.localEulerAngles;
		euler.z = Mathf.Sin((Time.time - startTime) * 1.5f) * degrees;
		
		transform.localEulerAngles = euler;
	}
}
