/*
 * Runs a ball through a level laid out as byte grids, where a code on a tile or an obstacle
 * decides whether the ball jumps, flies, slides sideways, shrinks, tilts the camera, collects an
 * item or dies. SetCollisions loads a ground grid and an obstacle grid and keeps backups of both.
 * Play rewrites cells: used pads become 1 and collected items become 0, so RestoreCollisions
 * copies the backups back for a retry. Each frame Update first calls UpdateEvents, which updates
 * the progress text, detects the finish and advances any active motion curve. While Safe, Update
 * then checks the obstacle grid on the layer chosen by jumpingHeight and, when not jumping, the
 * ground grid. A false Safe ends the run and disables the component until RestartTheme enables it
 * again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameEvents : MonoBehaviour
{
    /// <summary>
    /// Inspector settings group. Of its fields, only size is read in this class, by
    /// CheckNeighbours.
    /// </summary>
    [Serializable]
    public class GroundFunctionSettings
    {
        public Transform position;
        public GameObject m_Ball;
        public Transform scale;
        /// <summary>
        /// x and y are the side and front tolerances: how close the ball may be to a tile edge and
        /// still count as touching the next tile.
        /// </summary>
        public Vector2 size;
        public int Length;
        public int collisionOffset;
        public Transform view;
        public string current;
    }

    [Serializable]
    public class BallSettings
    {
        /// <summary>
        /// Distances in this group are measured along z in rows. Heights scale a curve value that
        /// is added to StartPos.y.
        /// </summary>
        public float jumpHeight = 2f;
        public float jumpHeightMini = 1.5f;
        public float jumpDistance = 4f;
        public float smalljumpDistance = 2f;
        public float smalljumpHeight = 1f;
        public float smalljumpHeightMini = .5f;
        public float jumpingHeightMini = 2f;
        /// <summary>
        /// Row count of the super jump (isJumping 2). It shares jumpMotion and jumpHeight with the
        /// normal jump.
        /// </summary>
        public float jumpDistanceSuper = 11;
        /// <summary>
        /// Row count of the fly motion (isJumping 4), driven by flyMotion and flyMotion2.
        /// </summary>
        public float jumpDistanceFly = 35;
        public float startJumpIn = .25f;
        /// <summary>
        /// Rows over which yinxingMotion scales the ball after a code-21 pickup.
        /// </summary>
        public float yinxingDistance = 18f;
        /// <summary>
        /// Rows over which qingxieMotion rolls the camera after a code-26 obstacle.
        /// </summary>
        public float qingxieDistance = 51f;

        /// <summary>
        /// Per-axis multipliers applied to the yinxingMotion value to get the renderer's local
        /// scale.
        /// </summary>
        public float yinxingX = 1f;
        public float yinxingY = 1f;
        public float yinxingZ = 1f;


        /// <summary>
        /// Each curve is evaluated with a 0..1 progress value from Mathf.InverseLerp, so its shape
        /// between 0 and 1 is what matters.
        /// </summary>
        public AnimationCurve jumpMotion;
        public AnimationCurve flyMotion;
        public AnimationCurve flyMotion2;
        public AnimationCurve smalljumpMotion;
        public AnimationCurve yinxingMotion;
        public AnimationCurve qingxieMotion;
    }

    /// <summary>
    /// Camera roll amplitude in degrees. It is replaced by the argument of each code-26 obstacle,
    /// and the roll is curve * qdeg - qdeg.
    /// </summary>
    [HideInInspector]
    private float qdeg = -30;

    public GroundFunctionSettings ground;
    public BallSettings ball;
    /// <summary>
    /// Receives Win and Loose. Its ballRenderer and particleEffect carry the ShakeObject used
    /// during flight.
    /// </summary>
    public GameStats gameManager;
    /// <summary>
    /// Indices 0, 1, 2, 3, 4, 5 and 7 are played, so the array needs at least eight entries.
    /// </summary>
    public AudioSource[] sounds;
    public GameObject superjumpEffect;
    public GameObject flyEffect;
    public ThemeManager themeManager;
    /// <summary>
    /// levelVisuals is indexed by ground column and row. levelMemory supplies obstacle arguments.
    /// </summary>
    public TileGenerator tg;
    public UIController ct;
    public ProgressTracking pt;
    public Text percent;
    public Transform mainCamera;
    /// <summary>
    /// Shown when the finish sequence ends and hidden again by RestoreCollisions.
    /// </summary>
    public GameObject pop;
    /// <summary>
    /// Hidden while a super jump, flight or shrink is running and shown again when it ends.
    /// </summary>
    public GameObject shadow;
    public GameObject fly_window;
    public MeshRenderer rend;
    [HideInInspector]
    public byte[,] i;
    [HideInInspector]
    public byte[,] iBackup;
    [HideInInspector]
    public byte[,,] j;
    public byte[,,] jBackup;
    public bool Invencible = false;
    /// <summary>
    /// Cleared by any lethal check. Update then ends the run and disables this component.
    /// </summary>
    public bool Safe = true;
    /// <summary>
    /// z position where the active motion began. Sideways slides store the trigger row here
    /// instead.
    /// </summary>
    float jumpStart, smalljumpStart, yinxingStart;
    /// <summary>
    /// z position of the previous frame and of the current frame. CheckTheme uses the pair to
    /// detect crossing a theme boundary.
    /// </summary>
    float lastBallPos, CurrentBallPoss;
    /// <summary>
    /// Progress from 0 to 100, recomputed every frame. On a loss it is passed to Finish clamped to
    /// 99.
    /// </summary>
    float lastpercentage;
    bool win;
    /// <summary>
    /// Active motion: 0 none, 1 jump, 2 super jump, 3 small jump, 4 flight, 5 to 8 sideways slides.
    /// </summary>
    byte isJumping;
    byte isYinxing;
    /// <summary>
    /// A pad that has been used is rewritten to 1, so it stays walkable without firing again.
    /// </summary>
    int[] safes = { 1, 2, 3, 4, 5 }; //Un array que preserva los indices que marcan seguridad

    byte isQingxieL;
    float qingxieLStart;

    /// <summary>
    /// The value is also the first index into j, so each height meets its own layer of obstacles.
    /// </summary>
    byte jumpingHeight = 0; //0 - Suelo, 1 - Aire mini(cerca del suelo), 2 - Aire max(punto mas alto de salto)
    byte smalljumpingHeight = 0;
    /// <summary>
    /// Run counters, reported through Finish and reset by RestoreCollisions.
    /// </summary>
    byte crowns, gems, boxes = 0;
    /// <summary>
    /// endPoses[0] holds the ball position when the finish line is reached. Update blends from it
    /// toward StartPos.
    /// </summary>
    Vector3[] endPoses = new Vector3[2];
    int lastCheckedX = 1;
    int lastCheckedY = 1;

    /// <summary>
    /// Captured once in Start. Its y is the base height of every jump, its x and y are where the
    /// finish glide ends, and its z is the start point of a portal restart.
    /// </summary>
    Vector3 StartPos;
    Vector3 StartScale;
    ThemeCapsule[] themes;
    /// <summary>
    /// Start x and target x of a sideways slide triggered by codes 158 to 161.
    /// </summary>
    float tantiaostart, tantiaotarget;

    /// <summary>
    /// Registers this instance globally and records the start position before the first frame. In
    /// preview the ball renderer is hidden.
    /// </summary>
    private void Start()
    {
        GlobalValues.MainValues.gameEvents = this;
        if (GlobalValues.MainValues.preview)
        {
            rend.gameObject.SetActive(false);
        }
        StartPos = transform.position;
        ct.StartPlay(false);
    }

    /// <summary>
    /// Applies the first theme immediately, so the array must hold at least one entry.
    /// </summary>
    public void SetTheme(ThemeCapsule[] levelThemes)
    {
        themes = levelThemes;
        themeManager.CompleteChange(themes[0]);
    }

    /// <summary>
    /// Undoes what a loss does in Update: re-enables the component and sets Safe back to true.
    /// </summary>
    public void RestartTheme()
    {
        ct.StartPlay(false);
        enabled = true;
        Safe = true;
    }

    /// <summary>
    /// Copies the ground grid twice: i is changed during play and iBackup keeps the pristine values
    /// for RestoreCollisions.
    /// </summary>
    public void SetCollisions(byte[,] groundCollisions, byte[,,] enemyCollisions)
    {
        i = new byte[groundCollisions.GetLength(0), groundCollisions.GetLength(1)];
        iBackup = new byte[groundCollisions.GetLength(0), groundCollisions.GetLength(1)];
        for (int k = 0; k < groundCollisions.GetLength(0); k++)
        {
            for (int m = 0; m < groundCollisions.GetLength(1); m++)
            {
                i[k, m] = groundCollisions[k, m];
                iBackup[k, m] = groundCollisions[k, m];
            }
        }
        // An empty tile at column 3, row 2 is made plain ground in both copies, so a retry keeps
        // it solid as well. Column 3 is the column CheckGround reads when the ball's x is 0.
        if(iBackup[3, 2] == 0)
        {
            i[3, 2] = 1;
            iBackup[3, 2] = 1;
        }
        // A portal start begins the run in the middle of a normal jump from the current z, with
        // the renderer hidden.
        if (GlobalValues.MainValues.startPortal)
        {
            isJumping = 1;
            jumpStart = transform.position.z;
            rend.enabled = false;
        }
        // jBackup keeps the caller's array, while j gets a fresh copy. Pickups zeroed during play
        // therefore touch only j.
        jBackup = enemyCollisions;
        j = new byte[jBackup.GetLength(0), jBackup.GetLength(1), jBackup.GetLength(2)];
        for (int k = 0; k < jBackup.GetLength(0); k++)
        {
            for (int m = 0; m < jBackup.GetLength(1); m++)
            {
                for (int n = 0; n < jBackup.GetLength(2); n++)
                {
                    j[k, m, n] = jBackup[k, m, n];
                }
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // UpdateEvents runs first, so win detection and jump progress (and with it jumpingHeight)
        // are current before any hazard checks.
        UpdateEvents();
        if (win)
        {
            if (rend.enabled)
            {
                float ax = transform.position.z;

                // Blends x and y from the finish point back to StartPos while z runs from
                // levelLength - 1 to levelLength + 8. For example, with levelLength 100 the blend
                // is halfway at z 103.5.
                float percent = Mathf.InverseLerp(GlobalValues.MainValues.levelLength - 1, GlobalValues.MainValues.levelLength + 8, transform.position.z);
                transform.position = Vector3.Lerp(endPoses[0], new Vector3(StartPos.x, StartPos.y, transform.position.z), percent);
                #region Fix position offset
                // Vector3.Lerp also blended z toward the current z, so z is put back to its
                // pre-blend value.
                transform.position = new Vector3(transform.position.x, transform.position.y, ax);
                #endregion

                // Disabling the renderer keeps this block from running again, so Finish and the
                // shake fire only once, 1.5 rows after the blend ends.
                if (transform.position.z > GlobalValues.MainValues.levelLength + 8 + 1.5f)
                {
                    rend.enabled = false;
                    pt.rolling = false;
                    pop.SetActive(true);
                    ct.Finish(crowns, gems, boxes, 100f);
                    GlobalValues.InvokeEvents.CameraShake.SetShake(4f, 1f, 1f);
                }
            }
            // After the win no hazard is checked.
            return;
        }
        CurrentBallPoss = transform.position.z;

        if (Safe)
        {
            // Rounding x + 5 gives the obstacle column, which is two more than the ground column
            // CheckGround derives from x + 3.
            CheckEnemies(Mathf.RoundToInt(transform.position.x+5), Mathf.RoundToInt(transform.position.z));
            // The floor is ignored during every jump, flight and slide.
            if (isJumping == 0) CheckGround();
        }

        if (!Safe)
        {
            // Disabling the component stops Update, so the loss is reported only once.
            gameManager.Loose();
            ct.Finish(crowns, gems, boxes, Mathf.Clamp(lastpercentage, 0f, 99f));
            isJumping = 0;
            jumpStart = 0.0f;
            this.enabled = false;

        }
        lastBallPos = transform.position.z;
    }

    /// <summary>
    /// Switches to every theme whose Tile z lies strictly between the previous and the current
    /// frame's z. A ball sitting exactly on a boundary does not trigger it.
    /// </summary>
    private void CheckTheme()
    {
        for (int k = 0; k < themes.Length; k++)
        {
            if (lastBallPos < themes[k].Tile && CurrentBallPoss > themes[k].Tile)
            {
                themeManager.CompleteChange(themes[k]);
            }
        }
    }

    /// <summary>
    /// Resets the run for a retry: it clears the shrink and tilt states, levels the camera, copies
    /// both backups back, zeroes the counters and clears win.
    /// </summary>
    public void RestoreCollisions()
    {
        Vector3 scale = rend.transform.localScale;
        isYinxing = 0;
        isQingxieL = 0;
        scale.y = scale.x = scale.z = 0;
        mainCamera.transform.rotation = Quaternion.Euler(0, 0, 0);
        for (int k = 0; k < iBackup.GetLength(0); k++)
        {
            for (int m = 0; m < iBackup.GetLength(1); m++)
            {
                i[k, m] = iBackup[k, m];
            }
        }
        for (int k = 0; k < jBackup.GetLength(0); k++)
        {
            for (int m = 0; m < jBackup.GetLength(1); m++)
            {
                for (int n = 0; n < jBackup.GetLength(2); n++)
                {
                    j[k, m, n] = jBackup[k, m, n];
                }
            }
        }

        // With a portal start the jump is restarted from StartPos.z, not from the current z.
        isJumping = 0;
        jumpingHeight = 0;
        if(!GlobalValues.MainValues.startPortal)rend.enabled = true;
        pop.SetActive(false);
        if (GlobalValues.MainValues.startPortal)
        {
            isJumping = 1;
            jumpStart = StartPos.z;
            rend.enabled = false;
        }
        pt.rolling = true;
        gems = 0;
        crowns = 0;
        boxes = 0;
        win = false;
    }

    /// <summary>
    /// Handles tiles that act when rolled over: jump pads, fragile tiles, dynamic groups and small
    /// jumps. It takes a ground column and a row. Each used tile is rewritten to 1 so it fires once
    /// and then reads as safe.
    /// </summary>
    private void CheckInteractiveGround(int checkX, int checkY)
    {


        //Preparacion General
        #region CheckJumpPad Values Settings




        if (checkX >= 1 && checkX <= 5)
        {
            #region Jump Trigger Move Step Under
            // randers[checkX - 1, row] is a column offset. When it is nonzero, code 255 is looked
            // for that many columns to the left (checkX 4 with offset 2 reads i[2, row]). When all
            // five offsets of the row are zero, the tile under the ball is tested instead. The pad
            // visual at the offset column is triggered, but the tile that is rewritten to 1 is the
            // one under the ball.
            if ((((i[checkX - GlobalValues.MainValues.randers[checkX - 1, checkY], checkY] == 255 && GlobalValues.MainValues.randers[checkX - 1, checkY] != 0) || (i[checkX, checkY] == 255 && GlobalValues.MainValues.randers[0, checkY] == 0 && GlobalValues.MainValues.randers[1, checkY] == 0 && GlobalValues.MainValues.randers[2, checkY] == 0 && GlobalValues.MainValues.randers[3, checkY] == 0 && GlobalValues.MainValues.randers[4, checkY] == 0))))
            {
                for (int l = 0; l < 5; l++) Debug.Log(GlobalValues.MainValues.randers[l, checkY]);
                Debug.Log("Trig!!!!!!!!");
                isJumping = 1;
                sounds[0].Play();
                jumpStart = transform.position.z;
                tg.levelVisuals[checkX - GlobalValues.MainValues.randers[checkX - 1, checkY], checkY].Tile.GetComponent<JumpPad>().Trigger();
                if (tg.levelVisuals[checkX - GlobalValues.MainValues.randers[checkX - 1, checkY], checkY].Tile != null && tg.levelVisuals[checkX - GlobalValues.MainValues.randers[checkX - 1, checkY], checkY].Tile.GetComponentInParent<JumpPad>() != null)
                {
                    tg.levelVisuals[checkX - GlobalValues.MainValues.randers[checkX - 1, checkY], checkY].Tile.GetComponentInParent<JumpPad>().Trigger();
                }
                i[checkX, checkY] = 1;
            }
            #endregion




            #region Jump Extendido Move Step Under
            // && binds tighter than ||, so this is: code 251 with a nonzero offset, or code 251
            // with all five offsets equal to 1. The tile becomes plain ground and no jump starts.
            if (i[checkX, checkY] == 251 && GlobalValues.MainValues.randers[checkX - 1, checkY] != 0 || i[checkX, checkY] == 251 && GlobalValues.MainValues.randers[0, checkY] == 1 && GlobalValues.MainValues.randers[1, checkY] == 1 && GlobalValues.MainValues.randers[2, checkY] == 1 && GlobalValues.MainValues.randers[3, checkY] == 1 && GlobalValues.MainValues.randers[4, checkY] == 1)
            {
                i[checkX, checkY] = 1;
            }
            #endregion
        }




        #endregion




        // The tile codes below are only checked for columns 0..6 and rows that exist in the grid.
        if (checkX < 0 || checkX > 6 || checkY < 0 || checkY > i.GetLength(1) - 1)
            return;
        // Code 2 is a normal jump pad. The jump starts from the current z, and UpdateEvents then
        // drives the arc.
        if (i[checkX, checkY] == 2)
        {
            isJumping = 1;
            sounds[0].Play();
            jumpStart = transform.position.z;
            tg.levelVisuals[checkX, checkY].Tile.GetComponent<JumpPad>().Trigger();
            if (tg.levelVisuals[checkX, checkY].Tile != null && tg.levelVisuals[checkX, checkY].Tile.GetComponentInParent<JumpPad>() != null)
            {
                tg.levelVisuals[checkX, checkY].Tile.GetComponentInParent<JumpPad>().Trigger();
            }
            i[checkX, checkY] = 1;
        }
        else if (i[checkX, checkY] == 3)
        {
            tg.levelVisuals[checkX, checkY].Tile.GetComponent<FragileTile>().Activate();
            i[checkX, checkY] = 1;
        }
        else if (i[checkX, checkY] == 4)
        {
            // Code 4 hands control to the tile's ManagerDynamicGroups, passing this instance, the
            // row and the ball's transform.
            sounds[5].Play();
            tg.levelVisuals[checkX, checkY].Tile?.GetComponentInParent<ManagerDynamicGroups>()?.TriggerGroup(this, checkY, transform);
            i[checkX, checkY] = 1;
        }
        else if (i[checkX, checkY] == 25)
        {
            // Code 25 starts a small jump, which keeps its own start position and height state.
            isJumping = 3;
            sounds[0].Play();
            smalljumpStart = transform.position.z;
            tg.levelVisuals[checkX, checkY].Tile.GetComponent<SmallJump>().Trigger();
            if (tg.levelVisuals[checkX, checkY].Tile != null && tg.levelVisuals[checkX, checkY].Tile.GetComponentInParent<SmallJump>() != null)
            {
                tg.levelVisuals[checkX, checkY].Tile.GetComponentInParent<SmallJump>().Trigger();
            }
            i[checkX, checkY] = 1;
        }

    }

    /// <summary>
    /// Reads the obstacle code under the ball on the layer given by jumpingHeight and acts on it.
    /// checkX is an obstacle column, so levelVisuals is read at checkX - 2, and randers and
    /// levelMemory at checkX - 3. Preview mode and positions outside 0..10 or past the last row do
    /// nothing.
    /// </summary>
    private void CheckEnemies(int checkX, int checkY)
    {
        if (GlobalValues.MainValues.preview) return;
        Vector3 ballPos = transform.position;

        if (checkX < 0 || checkX > 10 || checkY < 0 || checkY >= j.GetLength(2))
            return;
        if (j[jumpingHeight, checkX, checkY] == 0)
        {
            return;
        }
        else if ((j[jumpingHeight, checkX, checkY] == 5 && !GlobalValues.MainValues.invencible) || (j[jumpingHeight, checkX, checkY] == 250 && GlobalValues.MainValues.randers[checkX - 3, checkY] != 0 && !GlobalValues.MainValues.invencible) || (j[jumpingHeight, checkX, checkY] == 250 && GlobalValues.MainValues.randers[checkX - 3, checkY] == 5 && GlobalValues.MainValues.randers[checkX - 4, checkY] == 5 && GlobalValues.MainValues.randers[checkX - 2, checkY] == 5 && !GlobalValues.MainValues.invencible))
        {
            // Reached for code 5, for code 250 when randers at checkX - 3 is nonzero, or for code
            // 250 when randers at checkX - 4, -3 and -2 are all 5. None of these kill while the
            // global invencible flag is set.
            sounds[2].Play();
            GlobalValues.InvokeEvents.CameraShake.SetShake(4f, 0.75f, 1f);
            Safe = false;
        }
        else if (j[jumpingHeight, checkX, checkY] == 6 && !GlobalValues.MainValues.invencible)
        {
            sounds[2].Play();
            GlobalValues.InvokeEvents.CameraShake.SetShake(4f, 0.75f, 1f);
            Safe = false;
        }
        #region Jumppad Activator
        else if (j[jumpingHeight, checkX, checkY] == 22)
        {
            // Code 22 starts a normal jump from the obstacle layer. The cell is not cleared, so
            // jumpStart follows the ball while it stays on that row. The arc's end point uses
            // Mathf.Round(jumpStart), so it stays the same.
            isJumping = 1;
            sounds[0].Play();
            jumpStart = transform.position.z;
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<JumpPad>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<JumpPad>().Trigger();
            }
        }
        #endregion
        #region Jump Extendido
        else if (j[jumpingHeight, checkX, checkY] == 2)
        {
            // Code 2 starts the super jump. It shows its effect and hides the shadow until the
            // landing in UpdateEvents.
            superjumpEffect.SetActive(true);
            shadow.SetActive(false);
            isJumping = 2;
            sounds[1].Play();
            jumpStart = ballPos.z;
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
            }
        }
        #endregion
        #region Gem/Crown/Box Pickup
        else if (j[jumpingHeight, checkX, checkY] == 20)
        {
            // Collected items zero their cell on the current layer only, so each is counted once.
            // RestoreCollisions brings them back from jBackup.
            sounds[3].Play();
            gems++;
            j[jumpingHeight, checkX, checkY] = 0;
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>().Trigger();
            }
        }
        else if (j[jumpingHeight, checkX, checkY] == 4)
        {
            sounds[4].Play();
            crowns++;
            j[jumpingHeight, checkX, checkY] = 0;
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>().Trigger();
            }
        }
        else if (j[jumpingHeight, checkX, checkY] == 7)
        {
            sounds[7].Play();
            boxes++;
            j[jumpingHeight, checkX, checkY] = 0;

            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>().Trigger();
            }
        }
        #endregion

        #region Dynamic Triggers
        else if (j[jumpingHeight, checkX, checkY] == 8)
        {
            // Codes 8 to 11 pass the direction pairs (-1,0), (0,1), (1,0) and (0,-1) to
            // TriggerGroup together with the row and obstacle column. These cells are not cleared
            // here.
            tg.levelVisuals[checkX - 2, checkY].Tile?.GetComponentInParent<ManagerDynamicGroups>()?.TriggerGroup(-1, 0, this, checkY, checkX);
        }
        else if (j[jumpingHeight, checkX, checkY] == 9)
        {
            if (tg.levelVisuals[checkX - 2, checkY].Tile != null && tg.levelVisuals[checkX - 2, checkY].Tile.GetComponentInParent<ManagerDynamicGroups>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Tile.GetComponentInParent<ManagerDynamicGroups>().TriggerGroup(0, 1, this, checkY, checkX);
            }
        }
        else if (j[jumpingHeight, checkX, checkY] == 10)
        {
            if (tg.levelVisuals[checkX - 2, checkY].Tile != null && tg.levelVisuals[checkX - 2, checkY].Tile.GetComponentInParent<ManagerDynamicGroups>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Tile.GetComponentInParent<ManagerDynamicGroups>().TriggerGroup(1, 0, this, checkY, checkX);
            }
        }
        else if (j[jumpingHeight, checkX, checkY] == 11)
        {
            if (tg.levelVisuals[checkX - 2, checkY].Tile != null && tg.levelVisuals[checkX - 2, checkY].Tile.GetComponentInParent<ManagerDynamicGroups>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Tile.GetComponentInParent<ManagerDynamicGroups>().TriggerGroup(0, -1, this, checkY, checkX);
            }
        }
        #endregion
        #region Button
        else if (j[jumpingHeight, checkX, checkY] == 12)
        {
            if (tg.levelVisuals[checkX - 2, checkY].Tile != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<ButtonPlate>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<ButtonPlate>().Trigger();
            }
        }
        #endregion

        #region Coin
        else if (j[jumpingHeight, checkX, checkY] == 21)
        {
            // Code 21 starts the shrink animation from the current z and consumes the cell.
            isYinxing = 1;
            yinxingStart = ballPos.z;
            j[jumpingHeight, checkX, checkY] = 0;
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
            }
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>().Trigger();
            }
        }
        #endregion

        #region Qingxie
        else if (j[jumpingHeight, checkX, checkY] == 26)
        {
            // The roll amplitude comes from the obstacle's argument string, parsed with the
            // culture from GetCI. It must parse as a float there.
            qdeg = float.Parse(tg.levelMemory[checkX - 3, checkY].enemyArgs, GlobalValues.MainValues.GetCI());
            isQingxieL = 1;
            qingxieLStart = transform.position.z;
        }
        #endregion
        #region Repair
        else if (j[jumpingHeight, checkX, checkY] == 254)
        {
            // Code 254 starts flight. It shows the flight effect and window, hides the shadow and
            // starts both shakes. All of these are reverted at the landing in UpdateEvents.
            flyEffect.SetActive(true);
            fly_window.SetActive(true);
            isJumping = 4;
            shadow.SetActive(false);
            sounds[1].Play();
            jumpStart = ballPos.z;
            gameManager.ballRenderer.GetComponent<ShakeObject>().Trigger();
            gameManager.particleEffect.GetComponent<ShakeObject>().Trigger();
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
            }
        }
        #endregion
        #region Reviver
        else if (j[jumpingHeight, checkX, checkY] == 199)
        {
            // Code 199 only plays the pickup visuals. It changes no counters or state and leaves
            // the cell set.
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<PickUpActivator>().Trigger();
            }
            if (tg.levelVisuals[checkX - 2, checkY].Enemy != null && tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>() != null)
            {
                tg.levelVisuals[checkX - 2, checkY].Enemy.GetComponentInParent<Daoju>().Trigger();
            }
        }
        #endregion

        #region Adaptadores
        else if (j[jumpingHeight, checkX, checkY] == 158)
        {
            // Codes 158 to 161 slide the ball sideways. The target x is checkX - 2, - 8, - 3 or -
            // 7. With the ball at x 0, checkX is 5, so 158 slides to 3, 159 to -3, 160 to 2 and
            // 161 to -2. 158 and 159 take two rows and raise speedtime to 1.5. 160 and 161 take
            // one row.
            tantiaostart = ballPos.x;
            tantiaotarget = checkX - 2;
            isJumping = 5;
            jumpStart = checkY;
            superjumpEffect.SetActive(true);
            GlobalValues.MainValues.speedtime = 1.5f;
        }
        else if (j[jumpingHeight, checkX, checkY] == 159)
        {
            tantiaostart = ballPos.x;
            tantiaotarget = checkX - 8;
            isJumping = 6;
            jumpStart = checkY;
            superjumpEffect.SetActive(true);
            GlobalValues.MainValues.speedtime = 1.5f;
        }
        else if (j[jumpingHeight, checkX, checkY] == 160)
        {
            tantiaostart = ballPos.x;
            tantiaotarget = checkX - 3;
            isJumping = 7;
            jumpStart = checkY;
        }
        else if (j[jumpingHeight, checkX, checkY] == 161)
        {
            tantiaostart = ballPos.x;
            tantiaotarget = checkX - 7;
            isJumping = 8;
            jumpStart = checkY;
        }
        #endregion
    }

    /// <summary>
    /// Updates the progress text, detects reaching the finish, and advances tilt, shrink and any
    /// jump, flight or slide from the ball's current z. Each motion's progress is
    /// InverseLerp(start, Round(start) + distance, z), clamped to 0..1, and an exact 1 ends it.
    /// </summary>
    private void UpdateEvents()
    {

        Vector3 transpos = transform.position;
        Vector3 transscale = rend.transform.localScale;
        // For example, with levelLength 101, z 1.5 gives 0, z 100 gives 100 and z 50.75 gives 50.
        lastpercentage = Mathf.InverseLerp(1.5f, GlobalValues.MainValues.levelLength - 1, transpos.z) * 100f;
        // Subtracting 0.4999 before the "0" format rounds the value down in effect: both 42.3 and
        // 42.7 display as 42.
        percent.text = (lastpercentage - 0.4999f).ToString("0") + "%";
        // Fires once: win stays true until RestoreCollisions, and the start point of the finish
        // glide is stored here.
        if (transpos.z >= GlobalValues.MainValues.levelLength - 1 && !win)
        {
            endPoses[0] = transform.position;
            endPoses[1] = mainCamera.position;
            win = true;
            gameManager.Win();
        }


        #region Qingxie
        if (isQingxieL == 1)
        {


            // The curve ends at the rounded start plus the distance, but the exit test below uses
            // the unrounded start. With start 20.4 and distance 51, the curve ends at z 71 and the
            // tilt stops after z 71.4.
            float ballPos = Mathf.InverseLerp(qingxieLStart, Mathf.Round(qingxieLStart) + ball.qingxieDistance, transform.position.z);

            // Roll equals curve * qdeg - qdeg. With qdeg -30, a curve value of 0 gives 30 degrees
            // and a value of 1 gives 0. The X and Y angles are forced to 0.
            mainCamera.transform.rotation = Quaternion.Euler(0, 0, ball.qingxieMotion.Evaluate(ballPos) * qdeg - qdeg);
            if (transform.position.z > qingxieLStart + ball.qingxieDistance)
            {
                Debug.Log(System.Convert.ToString(ball.qingxieDistance));
                isQingxieL = 0;
            }
        }
        #endregion
        #region Yinxing
        if (isYinxing == 1)
        {


            // Shrink progress over yinxingDistance rows. The scale is rebuilt from zero each frame
            // as curve value times the axis multiplier.
            float ballPos = Mathf.InverseLerp(yinxingStart, Mathf.Round(yinxingStart) + ball.yinxingDistance, transform.position.z);
            transscale.y = 0 + ball.yinxingMotion.Evaluate(ballPos) * ball.yinxingY;

            transscale.x = 0 + ball.yinxingMotion.Evaluate(ballPos) * ball.yinxingX;

            transscale.z = 0 + ball.yinxingMotion.Evaluate(ballPos) * ball.yinxingZ;

            shadow.SetActive(false);
            if (ballPos == 1)
            {
                isYinxing = 0;
                shadow.SetActive(true);
            }
            // While the ball is shrunk, jumps 1 to 4 are advanced here instead of in the else
            // branch, and slides 5 to 8 are not advanced at all. This super jump table keeps
            // height 1 at index 7, where the other table has 2.
            if (isJumping == 2)
            {
                // Index = rows since the jump began, clamped to the table. With jumpStart 10.3,
                // the row offsets 0, 1, 3 and 8 read 1, 1, 2 and 0.
                byte[] h = { 1, 1, 2, 2, 2, 2, 1, 1, 0 };
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + ball.jumpDistanceSuper, transform.position.z);
                transpos.y = StartPos.y + ball.jumpMotion.Evaluate(jumpPerson) * ball.jumpHeight;
                if (jumpPerson == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    superjumpEffect.SetActive(false);
                    shadow.SetActive(true);
                }
                jumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(jumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            if (isJumping == 1)
            {
                // Example: jumpStart 10.3 and jumpDistance 4 give an arc from z 10.3 to z 14.
                // Rounded row offsets 0 to 4 map to heights 1, 2, 2, 2, 0, so the landing row is
                // back on layer 0.
                byte[] h = { 1, 2, 2, 2, 0 };
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + ball.jumpDistance, transform.position.z);
                transpos.y = StartPos.y + ball.jumpMotion.Evaluate(jumpPerson) * ball.jumpHeight;
                if (jumpPerson == 1)
                {
                    jumpingHeight = 0;
                    isJumping = 0;
                }
                jumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(jumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            if (isJumping == 3)
            {
                byte[] h = { 0, 1, 0 };
                float jumpPerson = Mathf.InverseLerp(smalljumpStart, Mathf.Round(smalljumpStart) + ball.smalljumpDistance, transform.position.z);
                transpos.y = StartPos.y + ball.smalljumpMotion.Evaluate(jumpPerson) * ball.smalljumpHeight;
                if (jumpPerson == 1)
                {
                    smalljumpingHeight = 0;
                    isJumping = 0;
                }
                smalljumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(smalljumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            // The renderer scale is written only while shrinking, so after the shrink ends it
            // keeps its last value.
            rend.transform.localScale = transscale;
            transform.position = transpos;
            if (isJumping == 4)
            {
                byte[] h = { 1, 1,  2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,  2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2,0 };
                float flyPos = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + ball.jumpDistanceFly, transform.position.z);
                
                transpos.y = StartPos.y + ball.flyMotion.Evaluate(flyPos) * ball.jumpHeight;
                // The X angle is the rotation's x component plus -10 times flyMotion. The Z angle
                // is kept, and the camera's y follows -0.5 times flyMotion2.
                mainCamera.transform.rotation = Quaternion.Euler(mainCamera.transform.rotation.x + -10 * ball.flyMotion.Evaluate(flyPos),0,mainCamera.transform.rotation.eulerAngles.z);

                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, -0.5f*ball.flyMotion2.Evaluate(flyPos), mainCamera.transform.position.z);
                if (flyPos == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    flyEffect.SetActive(false);
                    shadow.SetActive(true);
                    fly_window.SetActive(false);
                    gameManager.ballRenderer.GetComponent<ShakeObject>().TriggerOff();
                    gameManager.particleEffect.GetComponent<ShakeObject>().TriggerOff();
                }
                jumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(jumpStart), 0, h.Length - 1)];
                transform.position = transpos;
                return;
            }
        }
        else
        {
            // Past the finish line, or in preview, the ball is not moved by any motion.
            if (transpos.z >= GlobalValues.MainValues.levelLength - 1) return;
            if (GlobalValues.MainValues.preview) return;
            #region Pathos del Salto largo
            if (isJumping == 1)
            {
                // Same normal-jump arc as in the shrink branch: progress over jumpDistance rows
                // and height from jumpMotion times jumpHeight.
                byte[] h = { 1, 2, 2, 2, 0 };
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + ball.jumpDistance, transform.position.z);
                transpos.y = StartPos.y + ball.jumpMotion.Evaluate(jumpPerson) * ball.jumpHeight;
                if (jumpPerson == 1)
                {
                    jumpingHeight = 0;
                    isJumping = 0;
                }
                jumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(jumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            #endregion
            #region Pathos del Salto extra largo
            else if (isJumping == 2)
            {
                // Super jump: the same curve and height as the normal jump, stretched over
                // jumpDistanceSuper rows. At landing the effect is hidden and the shadow shown.
                byte[] h = { 1, 1, 2, 2, 2, 2, 2, 1, 0 };
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + ball.jumpDistanceSuper, transform.position.z);
                transpos.y = StartPos.y + ball.jumpMotion.Evaluate(jumpPerson) * ball.jumpHeight;
                if (jumpPerson == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    superjumpEffect.SetActive(false);
                    shadow.SetActive(true);
                }
                jumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(jumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            #endregion
            #region Pathos del Salto corto
            // The small jump writes smalljumpingHeight and leaves jumpingHeight alone, so
            // CheckEnemies keeps reading layer 0 during it.
            if (isJumping == 3)
            {
                byte[] h = { 0, 1, 0 };
                float jumpPerson = Mathf.InverseLerp(smalljumpStart, Mathf.Round(smalljumpStart) + ball.smalljumpDistance, transform.position.z);
                transpos.y = StartPos.y + ball.smalljumpMotion.Evaluate(jumpPerson) * ball.smalljumpHeight;
                if (jumpPerson == 1)
                {
                    smalljumpingHeight = 0;
                    isJumping = 0;
                }
                smalljumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(smalljumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            #endregion
            #region Pathos del Salto fly
            // Flight follows flyMotion for the height and also moves the camera. At landing it
            // hides the flight effect and window, shows the shadow and stops both shakes.
            if (isJumping == 4)
            {
                byte[] h = { 1, 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 0 };
                float flyPos = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + ball.jumpDistanceFly, transform.position.z);
                
                transpos.y = StartPos.y + ball.flyMotion.Evaluate(flyPos) * ball.jumpHeight;
                mainCamera.transform.rotation = Quaternion.Euler(mainCamera.transform.rotation.x + -10 * ball.flyMotion.Evaluate(flyPos), 0, mainCamera.transform.rotation.eulerAngles.z);

                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x,-0.5f*ball.flyMotion2.Evaluate(flyPos), mainCamera.transform.position.z);
                if (flyPos == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    flyEffect.SetActive(false);
                    shadow.SetActive(true);
                    fly_window.SetActive(false);
                    gameManager.ballRenderer.GetComponent<ShakeObject>().TriggerOff();
                    gameManager.particleEffect.GetComponent<ShakeObject>().TriggerOff();
                }
                jumpingHeight = h[Mathf.Clamp(Mathf.RoundToInt(transform.position.z) - Mathf.RoundToInt(jumpStart), 0, h.Length - 1)];
                transform.position = transpos;
            }
            #endregion
            #region Adaptadores
            // Slides measure progress from the trigger row. jumpingHeight 1 makes obstacles read
            // from layer 1, and the nonzero isJumping skips the floor check until the slide ends.
            if (isJumping == 5)
            {
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + 2, transform.position.z);
                // The ball moves linearly from tantiaostart to tantiaotarget. For example, start 0
                // and target 3 put it at x 1.5 halfway, at z = row + 1.
                transpos.x = tantiaotarget - (1 - jumpPerson) * (tantiaotarget - tantiaostart);
                jumpingHeight = 1;

                if (jumpPerson == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    superjumpEffect.SetActive(false);
                    GlobalValues.MainValues.speedtime = 1;
                }
                transform.position = transpos;
            }
            else if (isJumping == 6)
            {
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + 2, transform.position.z);
                // The same interpolation written from the other side, for targets on the negative
                // side.
                transpos.x = tantiaotarget + (1 - jumpPerson) * (tantiaostart - tantiaotarget);
                jumpingHeight = 1;

                if (jumpPerson == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    superjumpEffect.SetActive(false);
                    GlobalValues.MainValues.speedtime = 1;
                }
                transform.position = transpos;
            }
            else if (isJumping == 7)
            {
                // One-row slide: progress reaches 1 at the trigger row plus 1.
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + 1, transform.position.z);
                transpos.x = tantiaotarget - (1 - jumpPerson) * (tantiaotarget - tantiaostart);
                jumpingHeight = 1;

                if (jumpPerson == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    flyEffect.SetActive(false);
                }
                transform.position = transpos;
            }
            else if (isJumping == 8)
            {
                float jumpPerson = Mathf.InverseLerp(jumpStart, Mathf.Round(jumpStart) + 1, transform.position.z);
                transpos.x = tantiaotarget + (1 - jumpPerson) * (tantiaostart - tantiaotarget);
                jumpingHeight = 1;

                if (jumpPerson == 1)
                {
                    isJumping = 0;
                    jumpingHeight = 0;
                    flyEffect.SetActive(false);
                }
                transform.position = transpos;
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Decides whether the ball, rolling on the ground, has a floor under it. It runs only while
    /// Safe and outside preview, and only from Update when isJumping is 0.
    /// </summary>
    private void CheckGround()
    {
        if (GlobalValues.MainValues.preview) return;
        if (!Safe) return;
        Vector3 vpos = transform.position;
        // Shifting x by 3 maps ball x -3..3 to ground columns 0..6. For example, x -0.4 rounds to
        // column 3.
        vpos.x += 3;
        int checkX = Mathf.RoundToInt(vpos.x);
        int checkY = Mathf.RoundToInt(vpos.z);



        #region Funcionamiento de casillas interactivas
        // Interactive tiles run first, so a pad rewritten to 1 already counts as safe in the test
        // below.
        CheckInteractiveGround(checkX, checkY);
        #endregion

        //Sí el casillas contienen alguno de los valores del array "safes" la variable "Safe" sera true

        if (!GlobalValues.MainValues.invencible)
        {
            if (checkX >= 0 && checkX <= 6 && checkY >= 0 && checkY < i.GetLength(1))
            {
                // Codes 1 to 5 count as floor. Anything else, including 0, means a fall.
                Safe = safes.Contains(i[checkX, checkY]);
            }
            else Safe = false;

            // Overlap with a neighbouring tile can still set Safe back to true.
            if (!Safe) CheckNeighbours(checkX, checkY, vpos);
        }
    }

    /// <summary>
    /// Rescues the ball when its centre is off the floor but its edge overlaps a safe neighbour.
    /// sideDistanceX and sideDistanceZ are offsets from the tile centre, between -0.5 and 0.5. For
    /// example, if ground.size.x were 0.2, a ball at x 2.35 has offset 0.35, its right edge gap is
    /// 0.15 &lt; 0.2, and tile x + 1 is checked.
    /// </summary>
    private void CheckNeighbours(int x, int z, Vector3 pos)
    {
        //Estos son los valores que se estan checkando en estos dos momentos
        float sideDistanceX = pos.x - x;
        float sideDistanceZ = pos.z - z;

        // Outside the grid's extents no neighbour is checked, and Safe stays false.
        if (pos.x < -0.5f - ground.size.x || pos.x > 5.5f + ground.size.x || pos.z < 0 || pos.z > i.GetLength(1)) return;
        // Clamping keeps x - 1 and x + 1 near the usable columns when the ball hangs past the
        // outer edge.
        x = Mathf.Clamp(x, 0, 6);
        //Chequealos casilleros de alrrededor si el jugador no se encuentra seguro.
        if (sideDistanceZ > 0 && .5f - sideDistanceZ < ground.size.y && safes.Contains(i[x, z + 1]))
        {
            // Checked first: the tile ahead is safe if the gap to the next row edge is under
            // ground.size.y.
            Safe = true;
        }
        if (sideDistanceX < 0 && .5f + sideDistanceX < ground.size.x && !Safe)
        {
            CheckInteractiveGround(x - 1, z);
            if (safes.Contains(i[x - 1, z]))
            {
                Safe = true;
            }
            // x + 1 is the obstacle column of the left neighbour, since the obstacle column is the
            // ground column plus 2.
            CheckEnemies(x + 1, z);
        }
        if (sideDistanceX > 0 && .5f - sideDistanceX < ground.size.x && !Safe)
        {
            CheckInteractiveGround(x + 1, z);
            if (safes.Contains(i[x + 1, z]))
            {
                Safe = true;
            }
            // x + 3 is likewise the obstacle column of the right neighbour.
            CheckEnemies(x + 3, z);
        }
        if (sideDistanceZ < 0 && .5f + sideDistanceZ < ground.size.y && !Safe)
        {

            // The tile behind is tried last and only if the ball is still unsafe. Its result
            // becomes the final value of Safe.
            Safe = safes.Contains(i[x, z - 1]);
        }
    }
}
