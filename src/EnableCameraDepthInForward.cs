	/*
	 * Gives the attached camera a depth texture at start, keeping any depth texture mode already
	 * set.
	 */
	using UnityEngine;
	[RequireComponent(typeof(Camera))]

	public class EnableCameraDepthInForward : MonoBehaviour {
		
		void Start(){
			Set();
		}
		
		void Set(){
			if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None){
			    GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
			}
		}
		
	}
