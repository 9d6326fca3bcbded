/*
 * Trigger hides the mesh renderer and sends the linked object to x 10000.
 */
using UnityEngine;

public class Daoju : MonoBehaviour
{
    public MeshRenderer rend;
    public GameObject partenabled;
    public void Trigger ()
    {
        rend.enabled = false;
        partenabled.transform.position = new Vector3(10000, 0, 0);
    }
}
