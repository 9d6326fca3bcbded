using UnityEngine;

public class Leaning : MonoBehaviour
{
    public float angle = 25;

    Transform progressPos;

    Vector3 startPos;


    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
        progressPos = GlobalValues.MainValues.levelProgress;
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.childCount <= 0)
            Destroy(gameObject);

        float lerp = Mathf.InverseLerp(startPos.z - 3f, startPos.z - 7, progressPos.position.z);

        transform.localEulerAngles = new Vector3(0, 0, GlobalValues.MainValues.curves[4].Evaluate(lerp) * angle);


    }
}
