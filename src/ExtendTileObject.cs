using UnityEngine;

/// <summary>
/// Once the player passes flickerZ, it swaps between txI and txO at random intervals of 0.05 to 1 second.
/// </summary>
public class ExtendTileObject : MonoBehaviour
{
    public float min = 1;
    public float max = 1;
    public GameObject txO;
    public GameObject txI;
    public GameObject tile;

    private float changeTimer;
    private bool inShown;
    private float flickerZ;
    private Transform progress;

    void Start()
    {
        progress = GlobalValues.MainValues.levelProgress;
    }

    // Update is called once per frame
    void Update()
    {
        if(progress.position.z > flickerZ)
        {
            changeTimer -= Time.deltaTime;
            if(changeTimer <= 0)
            {
                changeTimer = Random.Range(0.05f, 1);
                inShown = !inShown;
                txI.SetActive(inShown);
                txO.SetActive(!inShown);
            }
        }
    }

    /// <summary>
    /// Sets the flicker position and enables the component so that Update runs.
    /// </summary>
    public void Activate(float z)
    {
        flickerZ = z;
        this.enabled = true;
    }
}
