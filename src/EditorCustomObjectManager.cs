using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;

public class EditorCustomObjectManager : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
