	/*
	 * Declares a serializable record of two IDs and two argument strings, plus helpers that
	 * project a screen position to world space through a camera.
	 */
	using UnityEngine;

	[System.Serializable]
	public class dataCapsule{
		public int ID;
		public int enemyID;
		public string Args = "Nan";
		public string enemyArgs = "Nan";
	}

	public class utils{
		
		public static Vector3 GetMouseWorldPostion(){
			return GetMouseWorldPostionWithZ(Input.mousePosition,Camera.main);
		}

		public static Vector3 GetMouseWorldPostionWithZ(Vector3 screenPosition,Camera worldCamera){
			return worldCamera.ScreenToWorldPoint(screenPosition);
		}
		
	}

	public class yinxing : MonoBehaviour{

		public class lizi{
			public GameObject dadou;
		}

	}
