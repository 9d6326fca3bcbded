/*
 * Animates a set of transforms from a scattered pose into their rest pose. Start records each
 * object's rest local position and rotation, then picks random start offsets, which PoseOverride
 * entries can replace by index. Each frame UpdateAnim advances timeStep and blends every object
 * from startPoint plus its random offset toward rest, and its rotation from the random angle
 * toward rest, with objects earlier in the array running ahead of later ones. The reset, repose
 * and recordPose flags restart the timer, reroll the pose, or copy the current pose into the start
 * arrays while the animation pauses.
 */
using UnityEngine;

public class LeanControl : MonoBehaviour
{
    public Transform[] objs;
    public Vector3 startPoint = Vector3.zero;

    [Header("Anim Properties")]
    public float startTimeStep = -1;
    public float objStartMotion;
    /// <summary>
    /// objOffset is the time lead per place in the array that separates the objects' motions.
    /// </summary>
    public float objOffset = 0.1f;
    public Vector3 randomRange = Vector3.one;
    public Vector3 randomRotationRange = Vector3.one;

    [Space]
    public PoseOverride[] overrides;

    Vector3[] startState;
    Vector3[] startRotationState;
    Vector3[] randomStartPos;
    Vector3[] randomStartRot;

    float timeStep;

    [Header("Tests")]
    public bool reset;
    public bool repose;
    public bool recordPose;
    void Start()
    {
        startState = new Vector3[objs.Length];
        startRotationState = new Vector3[objs.Length];
        randomStartPos = new Vector3[objs.Length];
        randomStartRot = new Vector3[objs.Length];

        for(int i = 0; i < objs.Length; i++)
        {
            startState[i] = objs[i].localPosition;
            startRotationState[i] = objs[i].localEulerAngles;
            // Angles above 180 are taken as negative, so the turn to rest takes the short way.
            if(startRotationState[i].x > 180) startRotationState[i].x -= 360;
            if(startRotationState[i].y > 180) startRotationState[i].y -= 360;
            if(startRotationState[i].z > 180) startRotationState[i].z -= 360;
        }

        RandomizePose();
        ApplyOverrides();
    }

    void ApplyOverrides()
    {
        for(int i = 0; i < overrides.Length; i++)
        {
            // Overrides run after RandomizePose, so they replace the random values for their
            // index.
            randomStartPos[overrides[i].index] = overrides[i].startPos;
            randomStartRot[overrides[i].index] = overrides[i].startRotation;
        }
    }

    void RandomizePose()
    {
        for (int i = 0; i < randomStartPos.Length; i++)
        {
            randomStartPos[i].x = Random.Range(randomRange.x * -1, randomRange.x);
            randomStartPos[i].y = Random.Range(randomRange.y * -1, randomRange.y);
            randomStartPos[i].z = Random.Range(randomRange.z * -1, randomRange.z);

            // Rotation offsets are kept in units of 180 degrees and multiplied by 180 in
            // UpdateAnim, so a range of 1 allows up to ±180 degrees.
            randomStartRot[i].x = Random.Range(randomRotationRange.x * -1, randomRotationRange.x);
            randomStartRot[i].y = Random.Range(randomRotationRange.y * -1, randomRotationRange.y);
            randomStartRot[i].z = Random.Range(randomRotationRange.z * -1, randomRotationRange.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // reset is cleared once handled, so it restarts the timer a single time; recordPose is not
        // cleared and keeps copying the pose every frame while set.
        if(reset)
        {
            reset = false;
            timeStep = startTimeStep;
        }
        if(repose)
        {
            repose = false;
            RandomizePose();
            ApplyOverrides();
        }

        if(recordPose)
        {
            for(int i = 0; i < objs.Length; i++)
            {
                randomStartPos[i] = objs[i].localPosition;
                // Dividing by 180 keeps recorded angles in the same units as the random rotation
                // offsets.
                randomStartRot[i] = objs[i].localEulerAngles / 180f;
            }
        }
        else
            UpdateAnim();
    }

    void UpdateAnim()
    {
        timeStep += Time.deltaTime;
        for(int i = 0; i < objs.Length; i++)
        {
            // Each object's progress is InverseLerp(1 - objStartMotion, 1, timeStep + objOffset *
            // (count - i - 1)), clamped to 0..1; with three objects and objOffset 0.1, object 0
            // gets +0.2, object 1 gets +0.1 and the last gets none, so the first object finishes
            // first. The rest-pose blend and each axis of the random offset use their own TorCurve
            // settings.
            objs[i].localPosition = Vector3.Lerp(startPoint, startState[i],
            ToCurve.TorCurve(Mathf.InverseLerp(1-objStartMotion, 1, timeStep + (objOffset * (objs.Length - i - 1))), 0.8f, 0.5f, 0f)) +
            new Vector3(Mathf.Lerp(randomStartPos[i].x, 0, ToCurve.TorCurve(Mathf.InverseLerp(1-objStartMotion, 1, timeStep + (objOffset * (objs.Length - i - 1))), -0.6f, 1f, -0.9f)),
            Mathf.Lerp(randomStartPos[i].y, 0, ToCurve.TorCurve(Mathf.InverseLerp(1-objStartMotion, 1, timeStep + (objOffset * (objs.Length - i - 1))), -0.6f, -0.9f, 0f)),
            Mathf.Lerp(randomStartPos[i].z, 0, ToCurve.TorCurve(Mathf.InverseLerp(1-objStartMotion, 1, timeStep + (objOffset * (objs.Length - i - 1))), -0.6f, -0.9f, 0f)));

            // Rotation progress reaches 1 at a shifted time of 0.9, while position progress
            // reaches 1 at a shifted time of 1.
            objs[i].localEulerAngles = Vector3.Lerp(randomStartRot[i] * 180, startRotationState[i],
            ToCurve.TorCurve(Mathf.InverseLerp(1-objStartMotion, 0.9f, timeStep + (objOffset * (objs.Length - i - 1))), -0.6f, -0.9f, 0f));
        }
    }
}
