/*
 * Moves anim between startPos + pos and pos according to how far the levelProgress transform has
 * travelled along z.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
    public Transform anim;
    public Vector3 pos = Vector3.zero;
    public Vector3 startPos = Vector3.zero;
    public bool slider;

    Transform levelProgress;

    // Start is called before the first frame update
    void Start() {
        levelProgress = GlobalValues.MainValues.levelProgress;
        anim.position = startPos;
    }

    // Update is called once per frame
    void Update() {
        if (slider) {
            float t = Sliding.UnclampedInverseLerp (pos.z, pos.z - 1.5f, levelProgress.position.z - 1.1f);
            // Mapping sin to (sin t + 1) / 2 keeps the blend weight between 0 and 1.
            anim.position = Vector3.Lerp (startPos + pos, pos, (Mathf.Sin (t) + 1) / 2f);
        }
        else {
            // InverseLerp clamps. With pos.z = 20, reaction distance 10, finish offset 2 and
            // progress z = 14, the input is 0.5 before curve 8 shapes it.
            anim.position = Vector3.Lerp (startPos + pos, pos, GlobalValues.MainValues.curves[8].Evaluate (Mathf.InverseLerp (pos.z - GlobalValues.MainValues.moveReactionDistance, pos.z - GlobalValues.MainValues.moveFinishOffset, levelProgress.position.z)));
        }
    }
}
