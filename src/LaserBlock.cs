/*
 * Links laser blocks on a level grid to their nearest laser-block neighbours to the left, right,
 * front and back, and shows a beam between two blocks when both facing channels are on and of the
 * same type. Prepare scans up to four cells each way in tileGenerator.levelVisuals, stores the
 * neighbours and the empty cells between them, then switches beams and writes values into
 * GlobalValues.MainValues.gameEvents.j. ButtonPlate events switch channels by group through
 * Trigger and the SetState methods. DynamicUpdate clears everything when a block moves and
 * rebuilds the links once it stops. SetUp must run first, since it sets the grid position, tile
 * generator and channel flags that Prepare reads.
 */
using UnityEngine;
using System.Collections;

public class LaserBlock : MonoBehaviour
{
    /// <summary>
    /// laserA to laserC are shown for channels of the standard type and laserD to laserF for the
    /// alternate type; SetUp sets this once.
    /// </summary>
    public GameObject laserA, laserB, laserC, laserD, laserE, laserF;
    public GameObject laserLeft, laserRight, laserFront;

    /// <summary>
    /// Prepare fills these; a block found as front gets its back pointed at this block, so both
    /// ends of a front link know each other.
    /// </summary>
    public LaserBlock front, left, right, back;

    /// <summary>
    /// Side beams only link when the facing channels of both blocks have the same alt value.
    /// </summary>
    public bool altLeft, altRight, altFront;
    public bool activeLeft, activeRight, activeFront;

    public int groupLeft, groupRight, groupFront;

    /// <summary>
    /// xEffector and xnEffector are indexed by levelVisuals column (0 to 6) and flag the empty
    /// cells between this block and its left or right neighbour; yEffector is indexed by distance
    /// in front minus one.
    /// </summary>
    private bool[] xEffector = new bool[7];
    private bool[] xnEffector = new bool[7];
    private bool[] yEffector = new bool[3];

    /// <summary>
    /// The block's own cell is levelVisuals[x + 1, z] and gameEvents.j[0, x + 3, z], so a
    /// levelVisuals column i maps to j column i + 2, as the effector loops use.
    /// </summary>
    private int x, z;

    private TileGenerator tileGenerator;

    // Start is called before the first frame update
    void Start()
    {
        // Subscribing here and unsubscribing in OnDestroy keeps a destroyed block from receiving
        // ButtonPlate events.
        ButtonPlate.events += Trigger;
    }

    void OnDestroy()
    {
        ButtonPlate.events -= Trigger;
    }

    void Trigger(int groupID, bool state)
    {
        // Each channel is checked on its own, so a group ID shared by several channels switches
        // all of them in one event.
        if(groupID == groupLeft)
        {
            activeLeft = state;
            SetStateLeft(activeLeft);
        }
        if(groupID == groupRight)
        {
            activeRight = state;
            SetStateRight(activeRight);
        }
        if(groupID == groupFront)
        {
            activeFront = state;
            SetStateFront(activeFront);
        }
    }

    public void SetStateLeft(bool state)
    {
        // Switching off hides this block's left laser and resets every flagged cell on the left to
        // 0.
        if(!state)
        {
            laserLeft.SetActive(false);
            for(int i = 0; i < xEffector.Length; i++)
            {
                if(xEffector[i])
                    GlobalValues.MainValues.gameEvents.j[0, i + 2, z] = 0;
            }
        }
        if(left != null)
        {
            if(!state)
                left.laserRight.SetActive(state);
            else
            {
                // The beam between this block and its left neighbour is the neighbour's laserRight
                // object; it is turned on only when the neighbour's facing channel is active,
                // neither beam is already showing and both channel types match, so a pair never
                // shows two overlapping beams. Its z scale is set to the distance between the
                // blocks.
                if(left.activeRight && !left.laserRight.active && !laserLeft.active && altLeft == left.altRight)
                {
                    left.laserRight.SetActive(true);
                    left.laserRight.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, left.transform.position));

                    for(int i = 0; i < xEffector.Length; i++)
                    {
                        if(xEffector[i])
                            GlobalValues.MainValues.gameEvents.j[0, i + 2, z] = 6;
                    }
                }
            }
        }
    }

    public void SetStateRight(bool state)
    {
        if(!state)
        {
            laserRight.SetActive(false);
            for(int i = 0; i < xnEffector.Length; i++)
            {
                if(xnEffector[i])
                    GlobalValues.MainValues.gameEvents.j[0, i + 2, z] = 0;
            }
        }
        if(right != null)
        {
            if(!state)
                right.laserLeft.SetActive(state);
            else
            {
                // Mirrors the left case: the right neighbour's laserLeft carries the beam, and the
                // cells flagged in xnEffector get 6.
                if(right.activeLeft && !right.laserLeft.active && !laserRight.active && altRight == right.altLeft)
                {
                    right.laserLeft.SetActive(true);
                    right.laserLeft.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, right.transform.position));
                    
                    for(int i = 0; i < xnEffector.Length; i++)
                    {
                        if(xnEffector[i])
                            GlobalValues.MainValues.gameEvents.j[0, i + 2, z] = 6;
                    }
                }
            }
        }
    }

    public void SetStateFront(bool state)
    {
        // Without a front neighbour this method does nothing, not even hiding laserFront.
        if(front != null)
        {
            laserFront.SetActive(state);
            laserFront.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, front.transform.position));
            for(int i = 0; i < yEffector.Length; i++)
            {
                if(yEffector[i])
                {
                    // Front cells are in j column x + 3 at rows z - 1 to z - 3; with z = 5 and
                    // yEffector {true, true, false}, rows 4 and 3 are written.
                    if(state)
                        GlobalValues.MainValues.gameEvents.j[0, x + 3, z - (i + 1)] = 6;
                    else
                        GlobalValues.MainValues.gameEvents.j[0, x + 3, z - (i + 1)] = 0;
                }
            }
        }
    }

    /// <summary>
    /// With update true, newly found left and right neighbours also rerun Prepare with update
    /// false, so they relink to this block without calling back again.
    /// </summary>
    public IEnumerator Prepare(bool update = false)
    {
        //Correction Frame
        yield return null;

        // Each scan rebuilds its array, which drops flags left from a previous position.
        xEffector = new bool[7];
        // Walks left from column x, the first column left of the block, down to 0 for at most four
        // cells; the first occupied cell ends the walk and becomes left if it holds a LaserBlock,
        // and each empty cell passed is flagged. With x = 3, empty cells 3 and 2 and a LaserBlock
        // in cell 1, xEffector[3] and [2] are set and left is that block.
        for(int i = x, n = 0; i >= 0 ; i--)
        {
            if(n < 4)
            {
                n++;
                if(tileGenerator.levelVisuals[i, z].Enemy != null)
                {
                    if(tileGenerator.levelVisuals[i, z].Enemy.GetComponent<LaserBlock>() != null)
                    {
                        left = tileGenerator.levelVisuals[i, z].Enemy.GetComponent<LaserBlock>();
                        if(update)
                            yield return StartCoroutine(left.Prepare(false));
                        break;
                    }
                    else
                        break;
                }
                else
                    xEffector[i] = true;
            }
            else
                break;
        }

        xnEffector = new bool[7];
        // Walks right from column x + 2 up to 6 in the same way.
        for(int i = x + 2, n = 0; i <= 6 ; i++)
        {
            if(n < 4)
            {
                n++;
                if(tileGenerator.levelVisuals[i, z].Enemy != null)
                {
                    if(tileGenerator.levelVisuals[i, z].Enemy.GetComponent<LaserBlock>() != null)
                    {
                        right = tileGenerator.levelVisuals[i, z].Enemy.GetComponent<LaserBlock>();
                        if(update)
                            yield return StartCoroutine(right.Prepare(false));
                        break;
                    }
                    else
                        break;
                }
                else
                    xnEffector[i] = true;
            }
            else
                break;
        }

        yEffector = new bool[3];
        // Walks forward in column x + 1 from row z - 1 toward 0; up to four cells are checked, but
        // only the first three empty ones are flagged, since yEffector has three slots.
        for(int i = z - 1, n = 0; i >= 0 ; i--)
        {
            if(n < 4)
            {
                n++;
                if(tileGenerator.levelVisuals[x + 1, i].Enemy != null)
                {
                    if(tileGenerator.levelVisuals[x + 1, i].Enemy.GetComponent<LaserBlock>() != null)
                    {
                        front = tileGenerator.levelVisuals[x + 1, i].Enemy.GetComponent<LaserBlock>();
                        front.back = this;
                        break;
                    }
                    else
                        break;
                }
                else
                {
                    if(z - i - 1 < 3)
                        yEffector[z - i - 1] = true;
                }
            }
            else
                break;
        }

        // Walks back from row z + 1, ending after four cells or at the first occupied one; a back
        // block found is re-prepared without waiting, so it links its front to this block.
        for(int i = z + 1, n = 0; i >= 0 ; i++)
        {
            if(n < 4)
            {
                n++;
                if(tileGenerator.levelVisuals[x + 1, i].Enemy != null)
                {
                    if(tileGenerator.levelVisuals[x + 1, i].Enemy.GetComponent<LaserBlock>() != null)
                    {
                        back = tileGenerator.levelVisuals[x + 1, i].Enemy.GetComponent<LaserBlock>();
                        StartCoroutine(back.Prepare(false));
                        break;
                    }
                    else
                        break;
                }
            }
            else
                break;
        }

        //Apply
        if(activeLeft)
        {
            if(left != null)
            {
                // The scale is refreshed before the check, so a beam that is already shown still
                // spans the current distance.
                left.laserRight.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, left.transform.position));
                if(left.activeRight && !left.laserRight.active && !laserLeft.active && altLeft == left.altRight)
                {
                    left.laserRight.SetActive(true);
                    for(int i = 0; i < xEffector.Length; i++)
                    {
                        if(xEffector[i])
                            GlobalValues.MainValues.gameEvents.j[0, i + 2, z] = 6;
                    }
                }
                else
                {
                    // When the neighbour's channel is off or of the other type,
                    // SetStateRight(false) on it hides its beam and clears the cells it had
                    // flagged.
                    if(altLeft != left.altRight || !left.activeRight)
                        left.SetStateRight(false);
                }
            }
        }

        if(activeRight)
        {
            if(right != null)
            {
                right.laserLeft.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, right.transform.position));
                if(right.activeLeft && !right.laserLeft.active && !laserRight.active && altRight == right.altLeft)
                {
                    right.laserLeft.SetActive(true);
                    for(int i = 0; i < xnEffector.Length; i++)
                    {
                        if(xnEffector[i])
                            GlobalValues.MainValues.gameEvents.j[0, i + 2, z] = 6;
                    }
                }
                else
                {
                    if(altRight != right.altLeft || !right.activeLeft)
                        right.SetStateLeft(false);
                }
            }
        }

        if(activeFront)
        {
            if(front != null)
            {
                // Unlike the side beams, the front beam belongs to this block and is shown without
                // checking the front block's channel.
                laserFront.SetActive(true);
                laserFront.transform.localScale = new Vector3(1, 1, Vector3.Distance(transform.position, front.transform.position));
                for(int i = 0; i < yEffector.Length; i++)
                {
                    if(yEffector[i])
                        GlobalValues.MainValues.gameEvents.j[0, x + 3, z - (i + 1)] = 6;
                }
            }
        }
        else
        {
            if(front != null)
                SetStateFront(false);
        }

        // The block's own cell is written last, after the beam cells around it.
        GlobalValues.MainValues.gameEvents.j[0, x + 3, z] = 5;
    }

    /// <summary>
    /// x and z are offsets added to the block's grid position, not a new position.
    /// </summary>
    public IEnumerator DynamicUpdate(bool falling, int x, int z)
    {
        // Clearing comes before x and z change, because the SetState calls write cells at the old
        // row.
        GlobalValues.MainValues.gameEvents.j[0, this.x + 3, this.z] = 0;

        SetStateLeft(false);
        SetStateRight(false);
        SetStateFront(false);

        this.x += x;
        this.z += z;

        // A falling block only clears itself and shifts its position; its links are not rebuilt.
        if(!falling)
        {
            //Delete Old Connection
            if(left != null)
            {
                // Each neighbour drops its beam toward this block and forgets it, so its own later
                // Prepare can find a new partner.
                left.SetStateRight(false);
                left.right = null;
            }
            if(right != null)
            {
                right.SetStateLeft(false);
                right.left = null;
            }
            if(back != null)
            {
                back.SetStateFront(false);
                back.front = null;
            }

            //Wait Frame
            Vector3 lastPos = Vector3.zero;
            // Waits one frame at a time until the position matches the last frame, meaning the
            // move has stopped; lastPos starts at zero, so at least one frame passes unless the
            // block is at the origin.
            while(lastPos != transform.position)
            {
                lastPos = transform.position;
                yield return null;
            }

            //Bridge Connection
            if(left != null)
                StartCoroutine(left.Prepare(false));
            // Former neighbours rescan while the references are still held, so they can link
            // across the gap or to other blocks.
            if(right != null)
                StartCoroutine(right.Prepare(false));
            if(front != null)
                StartCoroutine(front.Prepare(false));
            if(back != null)
                StartCoroutine(back.Prepare(false));

            //Remove Connection
            left = null;
            // Links are dropped before Prepare(true), so this block finds its neighbours again
            // from its new cell.
            right = null;
            front = null;
            back = null;

            //Apply
            StartCoroutine(Prepare(true));

            yield return null;
        }
    }

    /// <summary>
    /// args holds three "/"-separated channels in the order left, right, front, each "group_XY": X
    /// 't' means active, and Y 'a' means the standard type while any other letter means the
    /// alternate. "2_ta/0_fb/5_tb" gives left group 2 active standard, right group 0 inactive
    /// alternate, front group 5 active alternate.
    /// </summary>
    public void SetUp(string args, int x, int z, TileGenerator tg)
    {
        this.x = x;
        this.z = z;
        tileGenerator = tg;

        string[] values = args.Split(new char[] {'/'});
        groupLeft = int.Parse(values[0].Split(new char[] {'_'})[0]);
        groupRight = int.Parse(values[1].Split(new char[] {'_'})[0]);
        groupFront = int.Parse(values[2].Split(new char[] {'_'})[0]);

        string[] data = new string[values.Length];
        for(int i = 0; i < values.Length; i++)
        {
            data[i] = values[i].Split(new char[] {'_'})[1];
        }
        
        activeLeft = data[0][0].Equals('t');
        altLeft = !data[0][1].Equals('a');

        activeRight = data[1][0].Equals('t');
        altRight = !data[1][1].Equals('a');

        activeFront = data[2][0].Equals('t');
        altFront = !data[2][1].Equals('a');

        laserA.SetActive(!altLeft);
        laserB.SetActive(!altRight);
        laserC.SetActive(!altFront);

        laserD.SetActive(altLeft);
        laserE.SetActive(altRight);
        laserF.SetActive(altFront);

        StartCoroutine(Prepare());
    }    
}
