/*
 * Destroys this object once it trails progressPos on z by deletePos or more, while play continues.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour
{
    public Transform progressPos;
    public float deletePos = -20;

    private void Update()
    {
        if(transform.position.z- progressPos.position.z <= deletePos && !GlobalValues.MainValues.loose && !GlobalValues.MainValues.win)
        {
            Destroy(gameObject);
        }
    }
}
