using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Laser turret on a level row. Prepare scans tiles in the facing direction and marks covered cells
/// in effector. An opposite-facing turret found by the scan becomes front, pairing the two, and any
/// other enemy sets obstructed. SetState shows the beam and writes 6 or 0 into gameEvents.j layer 0
/// for the covered cells, and paired turrets hand off to front so the pair acts as one beam. Group
/// broadcasts set active, EnableAnim pops the head up once the ball is in range and sets ready, and
/// DynamicUpdate re-scans after a move.
/// </summary>
public class Turret : MonoBehaviour
{
    public Transform laser;
    public Transform turretHead;
    public Turret front;
    public AudioSource sound;

    public bool popHead;
    public bool active;
    public bool ready;
    bool obstructed;

    public bool inverse;
    public float distance = 30;
    /// <summary>
    /// One flag per gameEvents.j column in this row, indexed by levelVisuals column + 2, matching
    /// the x + 3 used for the turret's own cell. Slots 0-1 and 9-10 mark the beam running off
    /// either edge.
    /// </summary>
    bool[] effector = new bool[11];

    Coroutine anim;

    TileGenerator tileGenerator;
    GameEvents gameEvents;

    int x, z;
    int group;
    float offSet;
    

    void Start()
    {
        gameEvents = GlobalValues.MainValues.gameEvents;
        ButtonPlate.events += Trigger;
    }

    private void OnDestroy()
    {
        ButtonPlate.events -= Trigger;
    }

    IEnumerator EnableAnim()
    {
        DropEasing easing = new DropEasing(0.5f, 25, 9, 0.08f);

        float timer = 0;

        // Waits until the ball's z plus offSet reaches the turret's z, so offSet 5 starts the
        // pop-up when the ball is 5 units short.
        while(GlobalValues.MainValues.ball.position.z + offSet < transform.position.z)
        {
            yield return null;
        }

        while (timer < 1.2f)
        {
            if(timer > 0.08f && !ready)
            {
                ready = true;
                SetState(active);
                gameEvents.j[0, x + 3, z] = 5;
            }
            timer += Time.deltaTime;
            turretHead.transform.localPosition = new Vector3(0, 0, -1 * easing.GetAnimationEasing(0 ,0.3f, timer) + 0.3f);
            yield return null;
        }
        turretHead.transform.localPosition = new Vector3(0, 0, 0);
    }

    public IEnumerator DynamicUpdate(bool falling, int x, int z)
    {
        // Clears the old cell and hides the beam quietly with discrete before the grid position
        // moves.
        gameEvents.j[0, this.x + 3, this.z] = 0;
        SetState(false, false, true);
        this.x += x;
        this.z += z;
        if (falling)
        {
            // A falling turret removes itself from levelVisuals at its new column, so other
            // turrets' scans no longer stop on it.
            tileGenerator.levelVisuals[this.x + 1, this.z].Enemy = null;
        }

        if (front != null)
        {
            // The partner is in a different ManagerDynamicGroups, so the move splits the pair.
            // Front is unlinked, re-scanned and relit alone. Unless falling, this turret re-scans
            // and waits until its transform stops changing between frames before relighting.
            if(GetComponentInParent<ManagerDynamicGroups>() != front.GetComponentInParent<ManagerDynamicGroups>())
            {
                front.front = null;
                yield return StartCoroutine(front.Prepare(false));

                front.SetState(front.active, false, false);

                if (falling)
                {
                    yield break;
                }

                StartCoroutine(Prepare(true));
                Vector3 lastPos = Vector3.zero;

                while(lastPos != transform.position)
                {
                    lastPos = transform.position;
                    yield return null;
                }

                SetState(active, false, (front == null));
            }
            else
            {
                if (falling)
                {
                    yield break;
                }

                // Both moved in the same group, so the pairing holds and only an active beam is
                // relit, without sound.
                if (active)
                {
                    SetState(active, false, true);
                }
            }
        }
        else
        {
            if (falling)
            {
                yield break;
            }
            laser.gameObject.SetActive(false);
            StartCoroutine(Prepare(true));

            if (front != null)
            {
                Vector3 lastPos = Vector3.zero;

                while (lastPos != transform.position)
                {
                    lastPos = transform.position;
                    yield return null;
                }
            }
            yield return null;
            SetState(active, false, (front == null));
        }
        yield return null;
        gameEvents.j[0, this.x + 3, this.z] = 5;
    }

    IEnumerator DisableAnim()
    {
        DropEasing easing = new DropEasing(0.5f, 7, 5, 0.2f);

        float timer = 0;

        while (timer < 1.2f)
        {
            timer += Time.deltaTime;
            turretHead.transform.localPosition = new Vector3(0, 0, easing.GetAnimationEasing(0, 0.3f, timer));
            yield return null;
        }
        turretHead.transform.localPosition = new Vector3(0, 0, 0);
    }

    void Trigger(int groupID, bool state)
    {
        if (groupID == group)
        {
            active = state;
            SetState(active);
        }
    }

    /// <summary>
    /// Hidden while obstructed or not ready. An unpaired turret draws a fixed 30-long beam itself,
    /// and a paired one forwards to front with linked set. discrete suppresses the sound, and when
    /// state is false it also zeroes this turret's effector cells first.
    /// </summary>
    public void SetState(bool state, bool linked = false, bool discrete = false)
    {
        if (obstructed || !ready)
        {
            laser.gameObject.SetActive(false);
            return;
        }

        if(front != null)
        {
            distance = Vector3.Distance(transform.position, front.transform.position);
        }
        laser.localScale = new Vector3(1, 1, distance);

        if (!state && discrete)
        {
            for (int i = 0; i < effector.Length; i++)
            {
                if (effector[i])
                {
                    gameEvents.j[0, i, z] = (byte)((state)? 6 : 0);
                }
            }
        }

        if (front == null || linked)
        {
            if (linked)
            {
                // The receiving end lights only if it is also active, so an active sender facing
                // an inactive partner shows no beam.
                state = active && state;
            }
            else
            {
                laser.localScale = new Vector3(1, 1, 30);
            }
            laser.gameObject.SetActive(state);
            if (state && !discrete)
            {
                sound.Play();
            }
            for (int i = 0; i < effector.Length; i++)
            {
                if (effector[i])
                {
                    gameEvents.j[0, i, z] = (byte)((state) ? 6 : 0);
                }
            }
        }
        else
        {
            laser.gameObject.SetActive(false);
            if (front.ready && ready)
            {
                front.SetState(state, true, discrete);
            }
        }
    }

    public IEnumerator Prepare(bool moved = false)
    {
        yield return null;

        effector = new bool[11];
        obstructed = false;
        front = null;

        // The scan starts at the neighbouring levelVisuals column (grid x is offset by 1) and
        // steps +1 when inverse, -1 otherwise.
        int tempx = x + 1 + ((inverse) ? 1 : -1);

        while (true)
        {
            if (tileGenerator.levelVisuals[tempx, z].Enemy != null)
            {
                Turret tr = tileGenerator.levelVisuals[tempx, z].Enemy.GetComponent<Turret>();

                if (tr != null)
                {
                    // Only an opposite-facing turret pairs. If it has not already paired back, it
                    // is scanned now so both ends agree.
                    if(tr.inverse == !inverse)
                    {
                        front = tr;
                        distance = Vector3.Distance(transform.position, front.transform.position);

                        if (front.front != this)
                        {
                            yield return StartCoroutine(front.Prepare(false));
                        }
                    }
                    else
                    {
                        obstructed = true;
                    }
                }
                else
                {
                    obstructed = true;
                }

                break;
            }

            // Marks the empty tile, then stops at column 0 or 6 and marks the two outer slots on
            // that side. A non-inverse turret at x 3 marks slots 5, 4, 3, 2 and then 0 and 1.
            effector[tempx + 2] = true;

            if (tempx <= 0)
            {
                effector[0] = true;
                effector[1] = true;
                break;
            }
            else if (tempx >= 6)
            {
                effector[9] = true;
                effector[10] = true;
                break;
            }
            else if (tempx < -30 || tempx > 30)
            {
                Debug.Log("Loop search limit reached!");
                break;
            }
            else
            {
                tempx += (inverse) ? 1 : -1;
            }
        }
        if(front != null)
        {
            distance = Vector3.Distance(transform.position, front.transform.position);
        }
        laser.localScale = new Vector3(1, 1, distance);
    }

    public void SetUp(string args, int x, int z, TileGenerator tg)
    {
        tileGenerator = tg;
        this.x = x;
        this.z = z;

        if(args.Length < 4 || !args.Contains("_"))
        {
            Debug.LogError("Enough arguments for Turret, Argument: " + args);
        }
        // Args read "dt_group_offset". d == 'i' mirrors the model and scan direction, t == 't'
        // starts active, and offset is parsed with '.' as the decimal separator in any locale, as
        // in "nt_2_4.5".
        string[] st = args.Split('_');
        group = int.Parse(st[1]);

        inverse = (st[0][0].Equals('i'));
        if (inverse)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        active = (st[0][1].Equals('t'));
        CultureInfo ci = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        ci.NumberFormat.NumberDecimalSeparator = ".";
        offSet = float.Parse(st[2], ci);

        StartCoroutine(Prepare());
        anim = StartCoroutine(EnableAnim());
    }
}
