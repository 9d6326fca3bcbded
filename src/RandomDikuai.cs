/*
 * Holds five GameObjects and five Animators as inspector references; it defines no behaviour of
 * its own.
 */
using UnityEngine;

public class RandomDikuai : MonoBehaviour {

	public GameObject dikuai1;
	public GameObject dikuai2;
	public GameObject dikuai3;
	public GameObject dikuai4;
	public GameObject dikuai5;
	
	public Animator controller1;
	public Animator controller2;
	public Animator controller3;
	public Animator controller4;
	public Animator controller5;
}
