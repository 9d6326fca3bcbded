/*
 * Streams a five-column grid level into the scene row by row from a loaded cell table, building
 * ground pieces, moving and grouped platforms, and the objects placed on them. SetValues stores
 * the table and builds the first forty rows through RunTiles. After that, Update advances
 * creationStep one row per frame whenever the levelProgress transform comes within spawnOffset of
 * it, and Restart destroys the children and rebuilds from the same table. GenerateStaticTile
 * dispatches on each cell's ID to SpawnGround, the group builders or per-ID prefab code, and most
 * paths end in GenerateEnemy, which attaches a DestroyObj and places the cell's object by its
 * enemyID. The checkedTile and levelVisuals grids are shared by all builders, and several paths
 * also write randomly chosen values into GlobalValues.MainValues.randers.
 */
using UnityEngine;
using Welcome;
using Random = UnityEngine.Random;

public class TileGenerator : MonoBehaviour
{
    public GameEvents       Ge;
    public Texture2D        levelHolder;
    /// <summary>
    /// Handed on to the ManagerDynamicGroups of each fragile group built by GenerateFragileBase.
    /// </summary>
    public GameStats        gameStats;
    /// <summary>
    /// End-piece prefabs; one is picked with UnityEngine.Random and placed at z equal to the level
    /// length, parented to this object so that Restart destroys it along with the rows.
    /// </summary>
    public GameObject[]     ends;
    /// <summary>
    /// Tile sets used by position. tiles[0] supplies the plain pieces for grouped, sliding and
    /// leaning rows and the tile[16] placeholder, and tiles[3].tile[0] is the base for IDs 39 to
    /// 41. Any set whose ID equals a cell's ID is also built for that cell through SpawnGround.
    /// </summary>
    public TileSet[]        tiles;
    private int             X;
    private int             Z;
    /// <summary>
    /// Indexed by ID minus one from two directions: entry c - 1 gives the animation offset for
    /// ground ID c, and entry enemyID - 1 gives the prefab and modifiers for object ID enemyID, so
    /// ground and object IDs share this one array.
    /// </summary>
    public EnemySet[]       objs;
    public ThemeCapsule     themes;
    /// <summary>
    /// World z distance ahead of levelProgress at which the next row is built; a larger value
    /// builds rows earlier.
    /// </summary>
    public float            spawnOffset = 3f;
    /// <summary>
    /// Index of the last row handed to the builders. RunTiles leaves it at starterPos + 39, and
    /// UpdateTile increments it before building, so the next row built is always creationStep + 1.
    /// SetValues and Restart overwrite the initializer value before any row streams.
    /// </summary>
    private int     creationStep = 29;
    /// <summary>
    /// Marks cells already built as part of a fragile or mover group, indexed [column, row] with
    /// five columns to match the 0 to 4 range the builders use. Restart reallocates it.
    /// </summary>
    private bool[,]                     checkedTile = new bool[5, 8192];
    /// <summary>
    /// Records the ground object and the placed object for every cell at [x + 1, z]. The seven
    /// columns leave one spare index on each side of the five built ones. Turret, LaserBlock,
    /// DoorGate and TvGate receive this generator in their SetUp calls.
    /// </summary>
    public Storage[,]                                    levelVisuals = new Storage[7, 8192];
    /// <summary>
    /// Prefab instantiated as the parent pivot of every grouped row: mover and fragile groups,
    /// sliding rows and each leaning run are children of a copy of it. It is also the starting
    /// value of several locals that are replaced before use.
    /// </summary>
    public GameObject           reference;
    /// <summary>
    /// Prefabs for special ground IDs, indexed by a fixed mapping in GenerateStaticTile; for
    /// example, ID 28 uses entry 0, IDs 29 and 47 to 50 share entry 1, and ID 31 uses entry 3.
    /// </summary>
    public GameObject[]         groundObjs;
    /// <summary>
    /// Materials applied by the group builders: entry 1 to fragile group pieces, entry 2 to pieces
    /// of IDs 12 to 14, and entry 3 to pieces of IDs 15 to 17 and to their rotated marker.
    /// </summary>
    public Material[]           materials;
    /// <summary>
    /// Object prefabs in fixed slots. Slot 0 is the rotated marker used by enemy IDs 104 to 111,
    /// and slots 1 to 6 back the Turret, ButtonPlate, LaserBlock, DoorGate, TvGate and second
    /// ButtonPlate cases of GenerateEnemy.
    /// </summary>
    public GameObject[]         main;
    public  LevelDecompiler      ld;
    /// <summary>
    /// Handed to every fragile group's ManagerDynamicGroups.
    /// </summary>
    public Material     activeMaterial;
    /// <summary>
    /// Transform whose z position decides in UpdateTile when the next row is built; it is also
    /// given to every DestroyObj as progressPos.
    /// </summary>
    private Transform   levelProgress;
    /// <summary>
    /// First row to build, rounded from GlobalValues.MainValues.startPos in SetValues; Restart
    /// reuses the value from the last SetValues call.
    /// </summary>
    private int         starterPos;
    
   public System.Random Random;


   /// <summary>
   /// Per-cell record held in levelVisuals: Tile is the ground object built for the cell and Enemy
   /// the object placed on it. A fresh record has both null until a builder assigns them.
   /// </summary>
   [System.Serializable]
    public class Storage
    {
        public GameObject Tile;
        public GameObject Enemy;

        /// <summary>
        /// Returns a new record holding the same two GameObject references. Reassigning a field on
        /// the copy leaves the original record alone, while both still point at the same scene
        /// objects.
        /// </summary>
        public Storage Copy()
        {
            return new Storage
            {
                Tile  = Tile,
                Enemy = Enemy
            };
        }
    }

    public int jumpnum = 0;

    /// <summary>
    /// SetValues assigns this transform too, so a level loaded before Start already has its
    /// progress reference.
    /// </summary>
    private void Start()
    {
        levelProgress = GlobalValues.MainValues.levelProgress;
    }

    /// <summary>
    /// UpdateTile builds at most one row per call, so if the progress transform jumps several rows
    /// in one frame, the missing rows are built over the following frames.
    /// </summary>
    private void Update()
    {
        UpdateTile();
    }

    /// <summary>
    /// Rebuilds the level from the table already in levelMemory. The group marks are cleared so
    /// that groups can be flood-filled again, the existing rows and end piece are destroyed, every
    /// levelVisuals cell gets an empty record, a new end piece is placed, and rows from the
    /// previous starterPos are built again.
    /// </summary>
    public void Restart()
    {
        checkedTile = new bool[5,8192];
        
        
        // Unity defers Object.Destroy to the end of the frame. That keeps this enumeration over
        // the children valid, and it means the old rows still exist while RunTiles below
        // instantiates new ones under the same parent.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
        
        
        // Each cell gets its own Storage object so the builders can assign .Tile and .Enemy
        // directly on the record.
        levelVisuals = new Storage[7, 8192];
        for (int a = 0; a < levelVisuals.GetLength(0); a++)
        {
            for (int b = 0; b < levelVisuals.GetLength(1); b++)
            {
                levelVisuals[a, b] = new Storage();
            }
        }
        // Here the end piece uses GlobalValues.MainValues.levelLength, whereas SetValues uses its
        // levelLength argument.
        Instantiate(ends[(UnityEngine.Random.Range(0, ends.Length))], new Vector3(0, 0, GlobalValues.MainValues.levelLength), Quaternion.identity, transform);
        
        // Equals 39 + starterPos, the last row RunTiles is about to build, so UpdateTile resumes
        // with the row after it.
        creationStep = 29 + 10 + starterPos;

        
        
        
        RunTiles();
    }

    /// <summary>
    /// Level table indexed [column, row]. Each entry supplies ID, which selects the ground built,
    /// enemyID, which selects the object placed, and the Args and enemyArgs values passed to SetUp
    /// calls. RunTiles and UpdateTile only build rows below GetLength(1) - 1.
    /// </summary>
    public dataCapsule[,] levelMemory;

    /// <summary>
    /// Entry point for a new level. It keeps a reference to loadOut itself, so the write below is
    /// visible to the caller through the same array. It then refills levelVisuals, derives the
    /// start row, places a random end piece at z = levelLength and builds the first forty rows.
    /// </summary>
    public void SetValues(dataCapsule[,] loadOut, int levelLength)
    {
        levelProgress = GlobalValues.MainValues.levelProgress;
        levelMemory = loadOut;
        
        
        
        // Forces cell [2, 2] to a non-zero ID, so GenerateStaticTile, which returns at once for ID
        // 0, builds something there. ID 1 reaches only the TileSet loop, so the cell gets a piece
        // from the tile set whose ID is 1, if there is one.
        if (levelMemory[2, 2].ID == 0)
        {
            levelMemory[2, 2].ID = 1;
        }
        
        
        // Only the records are replaced; the array keeps the 7 by 8192 size it was allocated with.
        for (int a = 0; a < levelVisuals.GetLength(0); a++)
        {
            for (int b = 0; b < levelVisuals.GetLength(1); b++)
            {
                levelVisuals[a, b] = new Storage();
            }
        }
        // Mathf.RoundToInt sends a .5 value to the even neighbour: a startPos of 2.5 gives row 2,
        // and 3.5 gives row 4.
        starterPos = Mathf.RoundToInt(GlobalValues.MainValues.startPos);
        
        // Set to the last row RunTiles will build. With starterPos 5 this is 44, so UpdateTile
        // next builds row 45.
        creationStep = 39 + starterPos;
        
        
        
        // The end piece marks the level's far end at z = levelLength and is a child of this object
        // like the rows.
        Instantiate(ends[(UnityEngine.Random.Range(0, ends.Length))], new Vector3(0, 0, levelLength), Quaternion.identity, transform);
        RunTiles();
    }

    /// <summary>
    /// Builds one new row when the progress transform's z plus spawnOffset passes creationStep.
    /// Streaming stops once the loose flag is set or creationStep reaches levelLength - 1. For
    /// example, with levelLength 100, the last row added here is 99, because the check passes at 98
    /// and the increment below makes it 99.
    /// </summary>
    private void UpdateTile()
    {
        if (GlobalValues.MainValues.loose || creationStep >= GlobalValues.MainValues.levelLength - 1)
        {
            return;
        }

        // The comparison uses the last built row before the increment. With creationStep 39,
        // spawnOffset 3 and a progress z of 36.5, the sum is 39.5, which is greater than 39, so
        // row 40 is built this frame.
        if (levelProgress.position.z + spawnOffset > creationStep)
        {
            // The counter is incremented before the bounds check, so rows past the end of
            // levelMemory advance it without building anything.
            creationStep++;
            if (creationStep < levelMemory.GetLength(1) - 1)
            {
                // All five cells of the new row are handed over. For IDs 5 to 8, only the leftmost
                // cell with that ID builds the whole row group, and the others return without
                // spawning.
                for (int col = 0; col < 5; col++)
                {
                    GenerateStaticTile(col, creationStep);
                }
            }

        }
    }

    /// <summary>
    /// Builds forty rows, starterPos through starterPos + 39 inclusive, column by column. Rows
    /// beyond levelLength or at or past the last row of levelMemory are skipped.
    /// </summary>
    private void RunTiles()
    {
        for (int row = starterPos; row <= starterPos + 39; row++)
        {
            for (int col = 0; col < 5; col++)
            {
                // The first test allows row == levelLength, so with starterPos 0 and levelLength
                // 20, rows 0 to 20 are built, provided the table is long enough.
                if (row < GlobalValues.MainValues.levelLength + 1 &&
                    row < levelMemory.GetLength(1) - 1)
                {
                    GenerateStaticTile(col, row);
                }
            }
        }
        
    }

    /// <summary>
    /// Builds the cell at column x, row z from its ID, with world x = x - 2, so columns 0 to 4 sit
    /// at -2 to 2. ID 0 builds nothing, IDs 5 to 8 build a whole row group once, and IDs 9 to 17
    /// build a connected group by flood fill. IDs 18 to 27 stop after a placeholder with a Move
    /// component. Every other ID runs the chain of checks below and then the TileSet loop, so one
    /// ID can match both a special prefab and a tile set.
    /// </summary>
    public void GenerateStaticTile(int x, int z)
    {
        var enemyId = levelMemory[x, z].enemyID;
        int c = levelMemory[x, z].ID;


        switch (c)
        {
            case 0:
                return;
            case 5:
            {
                // Collects every column in this row whose ID is 5. If any of them lies left of x,
                // another call owns the group and this one returns. Example: with ID 5 at columns
                // 1, 2 and 4, the call for column 1 passes {F,T,T,F,T} on, while the calls for
                // columns 2 and 4 return on seeing column 1.
                bool[] dtSpots = new bool[5];
                for (int col = 0; col < 5; col++)
                {
                    if (levelMemory[col, z].ID == 5)
                    {
                        dtSpots[col] = true;
                        if (col < x)
                        {
                            return;
                        }
                    }
                }

                // Code 1 selects the left-to-right sliding row in GenerateDynamicTile.
                GenerateDynamicTile(dtSpots, z, 1);

                break;
            }
            case 6:
            {
                // Same ownership rule as ID 5, though the scan runs right to left. A call returns
                // as soon as it meets a lower matching column, so only the leftmost cell gets
                // through with the full mask.
                bool[] dtSpots = new bool[5];
                for (int col = 4; col >= 0; col--)
                {
                    if (levelMemory[col, z].ID == 6)
                    {
                        dtSpots[col] = true;
                        if (col < x)
                        {
                            return;
                        }
                    }
                }

                // Code 2 selects the right-to-left sliding row.
                GenerateDynamicTile(dtSpots, z, 2);

                break;
            }
            case 7:
            {
                // ID 7 follows the same ownership rule and builds leaning runs.
                bool[] dtSpots = new bool[5];
                for (int col = 4; col >= 0; col--)
                {
                    if (levelMemory[col, z].ID == 7)
                    {
                        dtSpots[col] = true;
                        if (col < x)
                        {
                            return;
                        }
                    }
                }

                // Code 3 gives each run a Leaning angle of 25.
                GenerateDynamicTile(dtSpots, z, 3);

                break;
            }
            case 8:
            {
                // ID 8 follows the same ownership rule.
                bool[] dtSpots = new bool[5];
                for (int col = 4; col >= 0; col--)
                {
                    if (levelMemory[col, z].ID == 8)
                    {
                        dtSpots[col] = true;
                        if (col < x)
                        {
                            return;
                        }
                    }
                }

                // Code 4 builds leaning runs with the angle negated to -25.
                GenerateDynamicTile(dtSpots, z, 4);

                break;
            }
            case 9:
            case 10:
            case 11:
                // IDs 9 to 11 form fragile groups. A cell already marked in checkedTile was built
                // by an earlier flood fill started from a connected cell with the same ID, so it
                // is skipped.
                if (checkedTile[x, z] == false)
                {
                    GenerateFragileBase(x, z, c);
                }

                break;
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                // IDs 12 to 14 become GroupType.mover groups and IDs 15 to 17 GroupType.moverAuto
                // groups (see GenerateMoverBase). A marked cell already belongs to a built group.
                if (checkedTile[x, z] == false)
                {
                    GenerateMoverBase(x, z, c);
                }

                break;
            default:
                // For IDs 18 to 27, the Move component's startPos is a unit step chosen per ID: 18
                // is +z, 19 is -z, 20 is -x and 21 is +x. IDs 22 to 25 take the four diagonals
                // (+x+z, +x-z, -x-z, -x+z). IDs 26 and 27 repeat the -x and +x steps and also set
                // slider.
                if (c >= 18 && c <= 27)
                {
                    // Instantiated under the parent first and positioned afterwards, so the piece
                    // keeps the prefab's rotation and only its position is set.
                    var placeHolder = Instantiate(tiles[0].tile[16], transform);
                    placeHolder.transform.position = new Vector3(x - 2, 0, z);
                    Move m = placeHolder.AddComponent<Move>();
                    m.anim = placeHolder.transform;
                    m.pos = new Vector3(x - 2, 0, z);
                    switch (c)
                    {
                        case 18:
                            m.startPos = new Vector3(0, 0, 1);
                            break;
                        case 19:
                            m.startPos = new Vector3(0, 0, -1);
                            break;
                        case 20:
                            m.startPos = new Vector3(-1, 0, 0);
                            break;
                        case 21:
                            m.startPos = new Vector3(1, 0, 0);
                            break;
                        case 22:
                            m.startPos = new Vector3(1, 0, 1);
                            break;
                        case 23:
                            m.startPos = new Vector3(1, 0, -1);
                            break;
                        case 24:
                            m.startPos = new Vector3(-1, 0, -1);
                            break;
                        case 25:
                            m.startPos = new Vector3(-1, 0, 1);
                            break;
                        case 26:
                            m.startPos = new Vector3(-1, 0, 0);
                            m.slider = true;
                            break;
                        case 27:
                            m.startPos = new Vector3(1, 0, 0);
                            m.slider = true;
                            break;
                    }

                    GenerateEnemy(x, z, placeHolder);
                    // This break leaves the switch, so IDs 18 to 27 skip the checks and the
                    // TileSet loop below.
                    break;
                }

                // From here on, each ID is tested separately with no early exit, so an ID matched
                // here still falls through to the TileSet loop further down.
                if (c == 28)
                {
                    // RoadUp's pos receives the row. GenerateEnemy gets the animated child as tile
                    // and the root as forcedInstance, so the placed object is parented to the
                    // moving child while the DestroyObj goes on the root.
                    var firstStaticMoverBase = Instantiate(groundObjs[0], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    RoadUp RU = firstStaticMoverBase.GetComponent<RoadUp>();
                    RU.pos = z;
                    GenerateEnemy(x, z, RU.anim.gameObject, firstStaticMoverBase);
                }

                if (c == 29)
                {
                    
                    // The ExtendTile is set up from the cell's own Args and coordinates and is
                    // recorded as the cell's tile; no object is placed on it.
                    var firstExtendTile = Instantiate(groundObjs[1], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    var ET = firstExtendTile.GetComponent<ExtendTile>();
                    // Like every levelVisuals write, the column index is shifted by one.
                    levelVisuals[x + 1, z].Tile = firstExtendTile;
                    ET.SetUp(levelMemory[x, z].Args, x, z);
                }

                if (c == 30)
                {
                    // Same as ID 28, using the RoadDown prefab in groundObjs[2].
                    var firstStaticMoverBase = Instantiate(groundObjs[2], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    RoadDown RD = firstStaticMoverBase.GetComponent<RoadDown>();
                    RD.pos = z;
                    GenerateEnemy(x, z, RD.anim.gameObject, firstStaticMoverBase);
                }

                if (c == 31)
                {
                    // IDs 31 to 38 share one pattern using groundObjs[c - 28]. The AnimationGround
                    // gets the objs[c - 1] offset added to focalOffset and its start position set
                    // to the row, and the cell's object is parented to its animated child.
                    var firstStaticMoverBase = Instantiate(groundObjs[3], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        // The += keeps any offset already set on the prefab and adds the per-ID
                        // value on top.
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 32)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[4], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                
                
                if (c == 33)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[5], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 34)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[6], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 35)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[7], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 36)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[8], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 37)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[9], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 38)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[10], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 39)
                {
                    // IDs 39 and 40 turn tiles[3].tile[0] into a sliding piece: a Move component
                    // with slider set, and a start step of -x for ID 39 and +x for ID 40. The
                    // piece is recorded in levelVisuals before its object is placed.
                    var firstStaticMoverBase = Instantiate(tiles[3].tile[0], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    var levelSave = firstStaticMoverBase;

                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    levelVisuals[x + 1, z].Tile = levelSave;
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    // The Move component is added at runtime and filled field by field. anim is
                    // the piece's own transform, and pos is its cell position.
                    Move m = firstStaticMoverBase.AddComponent<Move>();
                            m.anim = firstStaticMoverBase.transform;
                            m.pos = new Vector3(x - 2, 0, z);
                            m.startPos = new Vector3(-1, 0, 0);
                            m.slider = true;

                    
                    GenerateEnemy(x, z, firstStaticMoverBase);
                }
                if (c == 40)
                {
                    var firstStaticMoverBase = Instantiate(tiles[3].tile[0], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    var levelSave = firstStaticMoverBase;

                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    levelVisuals[x + 1, z].Tile = levelSave;
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    Move m = firstStaticMoverBase.AddComponent<Move>();
                    m.anim = firstStaticMoverBase.transform;
                    m.pos = new Vector3(x - 2, 0, z);
                    m.startPos = new Vector3(1, 0, 0);
                    m.slider = true;
                    
                    
                    
                    GenerateEnemy(x, z, firstStaticMoverBase);
                }
                
                // ID 41 builds the same base piece, animated with one of five clips chosen by a
                // random offset.
                if (c == 41)
                {
                    var firstStaticMoverBase = Instantiate(tiles[3].tile[0], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    var levelSave = firstStaticMoverBase;

                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    levelVisuals[x + 1, z].Tile = levelSave;

                    // UnityEngine.Random.Range excludes its integer upper bound, so luckyStone is
                    // one of -2, -1, 0, 1 or 2, and each value has its own clip name below.
                    int luckyStone = UnityEngine.Random.Range(-2, 3);
                    
                    
                    
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;

                        if (luckyStone == -2)
                        {
                            tAnim.animationName = "Jump00002";
                        }
                        else if (luckyStone == -1)
                        {
                            tAnim.animationName = "Jump00020";
                        }
                        else if (luckyStone == 0)
                        {
                            tAnim.animationName = "Jump00200";
                        }
                        else if (luckyStone == 1)
                        {
                            tAnim.animationName = "Jump02000";
                        }
                        else if (luckyStone == 2)
                        {
                            tAnim.animationName = "Jump20000";
                        }
                    }

                    // Logs the column and row written into randers next.
                    Debug.Log("randers: " + System.Convert.ToString(x + luckyStone) + " " + System.Convert.ToString(z) + " ");
                    // Writes the offset at column x + luckyStone of this row, and the loop below
                    // zeroes every other column from 0 to 4. Example: x = 2 and luckyStone = 1
                    // give randers[3, z] = 1, with zeros in columns 0, 1, 2 and 4. An offset of 0
                    // leaves the whole row at zero.
                    GlobalValues.MainValues.randers[x+luckyStone, z] = luckyStone;
                    
                    for (int i = 0; i < 5; i++)
                    {
                        if (i != x+luckyStone)
                        {
                            GlobalValues.MainValues.randers[i, z] = 0;
                        }
                    }
                    
                    
                    GenerateEnemy(x, z, firstStaticMoverBase);
                }

                // Runs for every ID that reaches this point. Each tile set whose ID equals c
                // builds an auto-tiled piece under this object, records it and places the cell's
                // object on it. Several sets sharing an ID would each add a piece.
                foreach (TileSet layer in tiles)
                {
                    if (layer.ID == c)
                    {
                        var spawnedGround = SpawnGround(x, z, c, layer, transform);
                        levelVisuals[x + 1, z].Tile = spawnedGround;
                        GenerateEnemy(x, z, spawnedGround);
                    }
                }

                // IDs 42 to 45 add animated ground only, with no object and no DestroyObj. IDs 43
                // and 45 leave the prefab's focalOffset unchanged.
                if (c == 42)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[11], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }
                }
                
                if (c == 43)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[12], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        
                        tAnim.startPosition = z;
                    }
                }
                
                
                
                if (c == 44)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[13], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }
                }
                
                if (c == 45)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[14], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        
                        tAnim.startPosition = z;
                    }
                }
                // ID 46 uses groundObjs[15]. It is recorded as the cell's tile and receives the
                // cell's object, with no animation setup here.
                if (c == 46)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[15], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    
                    var smallJump =  firstStaticMoverBase.GetComponent<SmallJump>();
                    
                    
                    
                    var levelSave = firstStaticMoverBase;

                    
                    levelVisuals[x + 1, z].Tile = levelSave;


                    GenerateEnemy(x, z, firstStaticMoverBase);
                }
                
                // IDs 47 to 50 each set up an ExtendTile from a fixed argument string instead of
                // the cell's Args. They are not recorded in levelVisuals and get no object.
                if (c == 47)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[1], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    var ET = firstStaticMoverBase.GetComponent<ExtendTile>();
                    ET.SetUp("/-1.1_0.2_1.3_0.4_-1.5/0.1_1.2_2.3_1.4_0.5/1.0", x, z);
                }
                if (c == 48)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[1], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    var ET = firstStaticMoverBase.GetComponent<ExtendTile>();
                    ET.SetUp("/-2.1_0.2_-1.5/-1.1_-1.2_1.2_-1.3_0.4_0.5/0.3_1.4", x, z);
                }
                if (c == 49)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[1], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    var ET = firstStaticMoverBase.GetComponent<ExtendTile>();
                    ET.SetUp("/0.2_1.3_0.4_-1.5/0.1_1.2_1.4_0.5/1.0", x, z);
                }
                if (c == 50)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[1], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    var ET = firstStaticMoverBase.GetComponent<ExtendTile>();
                    ET.SetUp("/0.2_-1.2_-2.3_-3.4_-1.5/1.2_-1.3_-2.4_0.5/0.1_1.1_0.3_-1.4", x, z);
                }
                // ID 51 follows the pattern of IDs 31 to 38 using groundObjs[16]. IDs 53 to 55 and
                // 57 to 65 further down repeat it with the following groundObjs entries.
                if (c == 51)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[16], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                // ID 52 places a bare tiles[0].tile[16] piece at the cell position, with no Move
                // component, no object and no DestroyObj.
                if (c == 52)
                {
                    var firstStaticMoverBase = Instantiate(tiles[0].tile[16], transform);
                    firstStaticMoverBase.transform.position = new Vector3(x - 2, 0, z);
                    
                }
                
                
                if (c == 53)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[17], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 54)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[18], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 55)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[19], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                // ID 56 picks one of five variants, since Range(1, 6) yields 1 to 5. It activates
                // the matching child and controller from RandomDikuai and sets the clip name, then
                // writes 1 into randers at a fixed pattern of cells for that variant.
                if (c == 56)
                {
                    
                    
                    int luckyDikuai = UnityEngine.Random.Range(1, 6);
                    
                    
                    
                    var firstStaticMoverBase = Instantiate(groundObjs[20], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);

                    var levelSave = firstStaticMoverBase;

                    levelVisuals[x + 1, z].Tile = levelSave;
                    
                    // Variant setup only runs when this Animation component is present. It exposes
                    // focalOffset, startPosition, controller and animationName.
                    Animation dikuaiAnimation = firstStaticMoverBase.GetComponent<Animation>();
                    RandomDikuai dikuaiRandomizerCS = firstStaticMoverBase.GetComponent<RandomDikuai>();
                    
                    
                    if (dikuaiAnimation != null)
                    {
                        dikuaiAnimation.focalOffset        += objs[c - 1].mod.animationOffset;
                        dikuaiAnimation.startPosition = z;

                        if (luckyDikuai == 1)
                        {
                            dikuaiRandomizerCS.dikuai1.SetActive(true);
                            dikuaiAnimation.controller = dikuaiRandomizerCS.controller1;
                            dikuaiAnimation.animationName = "Take 001_d4";
                        }
                        if (luckyDikuai == 2)
                        {
                            dikuaiRandomizerCS.dikuai2.SetActive(true);
                            dikuaiAnimation.controller = dikuaiRandomizerCS.controller2;
                            dikuaiAnimation.animationName = "Take 001_d5";
                        }
                        if (luckyDikuai == 3)
                        {
                            dikuaiRandomizerCS.dikuai3.SetActive(true);
                            dikuaiAnimation.controller = dikuaiRandomizerCS.controller3;
                            dikuaiAnimation.animationName = "Take 001_d6";
                        }
                        if (luckyDikuai == 4)
                        {
                            dikuaiRandomizerCS.dikuai4.SetActive(true);
                            dikuaiAnimation.controller = dikuaiRandomizerCS.controller4;
                            dikuaiAnimation.animationName = "Take 001_d7";
                        }
                        if (luckyDikuai == 5)
                        {
                            dikuaiRandomizerCS.dikuai5.SetActive(true);
                            dikuaiAnimation.controller = dikuaiRandomizerCS.controller5;
                            dikuaiAnimation.animationName = "Take 001_d8";
                        } 
                    }
                    // Each pattern spans columns x - 2 to x + 2 and rows z to z + 4. Example:
                    // variant 3 at x = 2, z = 10 marks (0,10), (4,10), (1,11), (3,11), (0,12),
                    // (4,12), (1,13), (3,13) and (2,14). Unlike ID 41, cells outside the pattern
                    // keep their earlier values.
                    if (luckyDikuai < 7)
                    {
                            if(luckyDikuai == 1)
                            {
                                GlobalValues.MainValues.randers[x, z] = 1;
                                GlobalValues.MainValues.randers[x-2, z] = 1;
                                GlobalValues.MainValues.randers[x+2, z] = 1;
                                GlobalValues.MainValues.randers[x+1, z+1] = 1;
                                GlobalValues.MainValues.randers[x-1, z+1] = 1;
                                GlobalValues.MainValues.randers[x+1, z+2] = 1;
                                GlobalValues.MainValues.randers[x-1, z+2] = 1;
                                GlobalValues.MainValues.randers[x+1, z+3] = 1;
                                GlobalValues.MainValues.randers[x-1, z+3] = 1;
                                GlobalValues.MainValues.randers[x, z+4] = 1;
                                GlobalValues.MainValues.randers[x+2, z+4] = 1;
                                GlobalValues.MainValues.randers[x-2, z+4] = 1;
                            }
                            if(luckyDikuai == 2)
                            {
                                GlobalValues.MainValues.randers[x-1, z] = 1;
                                GlobalValues.MainValues.randers[x+1, z] = 1;
                                GlobalValues.MainValues.randers[x-1, z+1] = 1;
                                GlobalValues.MainValues.randers[x+1, z+1] = 1;
                                GlobalValues.MainValues.randers[x, z+2] = 1;
                                GlobalValues.MainValues.randers[x-1, z+2] = 1;
                                GlobalValues.MainValues.randers[x-2, z+2] = 1;
                                GlobalValues.MainValues.randers[x+1, z+2] = 1;
                                GlobalValues.MainValues.randers[x+2, z+2] = 1;
                                GlobalValues.MainValues.randers[x, z+3] = 1;
                                GlobalValues.MainValues.randers[x-2, z+3] = 1;
                                GlobalValues.MainValues.randers[x+2, z+3] = 1;
                                GlobalValues.MainValues.randers[x, z+4] = 1;
                            }
                            if(luckyDikuai == 3)
                            {
                                GlobalValues.MainValues.randers[x-2, z] = 1;
                                GlobalValues.MainValues.randers[x+2, z] = 1;
                                GlobalValues.MainValues.randers[x-1, z+1] = 1;
                                GlobalValues.MainValues.randers[x+1, z+1] = 1;
                                GlobalValues.MainValues.randers[x-2, z+2] = 1;
                                GlobalValues.MainValues.randers[x+2, z+2] = 1;
                                GlobalValues.MainValues.randers[x-1, z+3] = 1;
                                GlobalValues.MainValues.randers[x+1, z+3] = 1;
                                GlobalValues.MainValues.randers[x, z+4] = 1;
                            }
                            if(luckyDikuai == 4)
                            {
                                GlobalValues.MainValues.randers[x, z] = 1;
                                GlobalValues.MainValues.randers[x, z+1] = 1;
                                GlobalValues.MainValues.randers[x-1, z+1] = 1;
                                GlobalValues.MainValues.randers[x+1, z+1] = 1;
                                GlobalValues.MainValues.randers[x, z+2] = 1;
                                GlobalValues.MainValues.randers[x-1, z+2] = 1;
                                GlobalValues.MainValues.randers[x+1, z+2] = 1;
                                GlobalValues.MainValues.randers[x-2, z+2] = 1;
                                GlobalValues.MainValues.randers[x+2, z+2] = 1;
                                GlobalValues.MainValues.randers[x-2, z+3] = 1;
                                GlobalValues.MainValues.randers[x, z+3] = 1;
                                GlobalValues.MainValues.randers[x+2, z+3] = 1;
                                GlobalValues.MainValues.randers[x+2, z+4] = 1;
                                GlobalValues.MainValues.randers[x-2, z+4] = 1;
                            }
                            if(luckyDikuai == 5)
                            {
                                GlobalValues.MainValues.randers[x-2, z] = 1;
                                GlobalValues.MainValues.randers[x+2, z] = 1;
                                GlobalValues.MainValues.randers[x-1, z+1] = 1;
                                GlobalValues.MainValues.randers[x+1, z+1] = 1;
                                GlobalValues.MainValues.randers[x-2, z+1] = 1;
                                GlobalValues.MainValues.randers[x+2, z+1] = 1;
                                GlobalValues.MainValues.randers[x, z+2] = 1;
                                GlobalValues.MainValues.randers[x-1, z+2] = 1;
                                GlobalValues.MainValues.randers[x+1, z+2] = 1;
                                GlobalValues.MainValues.randers[x, z+3] = 1;
                                GlobalValues.MainValues.randers[x, z+4] = 1;
                            }
                    }
                }
                // IDs 57 to 65 repeat the animated-ground-with-object pattern, using
                // groundObjs[21] onward.
                if (c == 57)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[21], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                if (c == 58)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[22], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                if (c == 59)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[23], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                if (c == 60)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[24], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                if (c == 61)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[25], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                
                if (c == 62)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[26], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 63)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[27], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 64)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[28], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                
                if (c == 65)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[29], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }

                    GenerateEnemy(x, z, tAnim.anim.gameObject, firstStaticMoverBase);
                }
                // IDs 66 to 68 add animated ground from groundObjs[30] to [32] without placing an
                // object.
                if (c == 66)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[30], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }
                }
                if (c == 67)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[31], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }
                }
                if (c == 68)
                {
                    var firstStaticMoverBase = Instantiate(groundObjs[32], new Vector3(x - 2, 0, z), Quaternion.identity,
                        transform);
                    
                    AnimationGround tAnim =
                        firstStaticMoverBase.GetComponent<AnimationGround>();
                    if (tAnim != null)
                    {
                        tAnim.focalOffset        += objs[c - 1].mod.animationOffset;
                        tAnim.startPosition = z;
                    }
                }


                break;
        }
    }

    /// <summary>
    /// Creates the pivot for a mover group at row z and tags it with a ManagerDynamicGroups wired
    /// back to this generator, then flood-fills the group into it. IDs 12 to 14 get GroupType.mover
    /// and materials[2], and IDs 15 to 17 get GroupType.moverAuto and materials[3].
    /// </summary>
    private void GenerateMoverBase(int x, int z, int baseId)
    {
        // mat is the index into materials: 2 for IDs below 15, otherwise 3. The groupType below
        // follows the same split.
        byte mat = 3;
        if (baseId < 15)
        {
            mat = 2;
        }

        // The pivot sits at x 0 with identity rotation, so the pieces, which are placed at world
        // positions, keep their column offsets relative to it.
        var mover = Instantiate(reference, new Vector3(0, 0, z), Quaternion.identity, transform);
        ManagerDynamicGroups MDG = mover.AddComponent<ManagerDynamicGroups>();
        MDG.tileGenerator = this;
        MDG.levelDecompiler = ld;
        if (mat == 2)
        {
            MDG.groupType = ManagerDynamicGroups.GroupType.mover;
        }
        else if (mat == 3)
        {
            MDG.groupType = ManagerDynamicGroups.GroupType.moverAuto;
        }

        // Marks the start cell before the fill, so later GenerateStaticTile calls for this cell
        // skip it; InstantiateMoverPieces marks it again on entry.
        checkedTile[x, z] = true;
        InstantiateMoverPieces(x, z, baseId, mover, materials[mat]);
    }

    /// <summary>
    /// Uses the same flood fill as the mover base for IDs 9 to 11, with materials[1]. This manager
    /// also receives gameStats and activeMaterial, and its groupType is left unchanged.
    /// </summary>
    private void GenerateFragileBase(int x, int z, int baseId)
    {
        var frag = Instantiate(reference, new Vector3(0, 0, z), Quaternion.identity, transform);
        ManagerDynamicGroups MDG = frag.AddComponent<ManagerDynamicGroups>();
        MDG.tileGenerator = this;
        MDG.gameStats = gameStats;
        MDG.levelDecompiler = ld;
        MDG.activeMaterial = activeMaterial;
        checkedTile[x, z] = true;
        InstantiateMoverPieces(x, z, baseId, frag, materials[1]);
    }

    /// <summary>
    /// Recursive four-way flood fill. It builds the cell under basePivot with SpawnGround from
    /// tiles[0], overrides its material and places its object, then recurses into each unmarked
    /// orthogonal neighbour with the same ID. Marking on entry means each connected cell is built
    /// once, including cells in rows ahead of or behind creationStep. Example: with ID 12 at
    /// (1,10), (2,10) and (2,11), the call for (1,10) builds all three, and when row 11 streams in,
    /// (2,11) is already marked.
    /// </summary>
    private void InstantiateMoverPieces(int x, int z, int baseId, GameObject basePivot, Material mat)
    {
        checkedTile[x, z] = true;
        // SpawnGround compares neighbours against this same ID, so the piece shapes follow the
        // group outline. It also records the piece in levelVisuals and places it at world (x - 2,
        // 0, z) whatever the pivot position.
        var newTile = SpawnGround(x, z, baseId, tiles[0], basePivot.transform);
        newTile.GetComponent<MeshRenderer>().material = mat;
        GenerateEnemy(x, z, newTile);

        // The horizontal steps keep the fill inside columns 0 to 4.
        if (x < 4) //Check +x
        {
            if (!checkedTile[x + 1, z])
            {
                if (levelMemory[x + 1, z].ID == baseId)
                {
                    InstantiateMoverPieces(x + 1, z, baseId, basePivot, mat);
                }
            }
        }

        if (x > 0) //Check -x
        {
            if (!checkedTile[x - 1, z])
            {
                if (levelMemory[x - 1, z].ID == baseId)
                {
                    InstantiateMoverPieces(x - 1, z, baseId, basePivot, mat);
                }
            }
        }

        // The +z step also requires a row beyond z + 1 in levelMemory, so the fill never reaches
        // the table's last row.
        if (z < 8192) //Check +z
        {
            if (!checkedTile[x, z + 1] && levelMemory.GetLength(1) > z + 2)
            {
                if (levelMemory[x, z + 1].ID == baseId)
                {
                    InstantiateMoverPieces(x, z + 1, baseId, basePivot, mat);
                }
            }
        }

        // The -z step can reach rows already passed by streaming, and any unmarked matching cells
        // there are built too.
        if (z > 0) //Check -z
        {
            if (!checkedTile[x, z - 1])
            {
                if (levelMemory[x, z - 1].ID == baseId)
                {
                    InstantiateMoverPieces(x, z - 1, baseId, basePivot, mat);
                }
            }
        }
    }

    /// <summary>
    /// Builds a one-row group at row z from mask s, where true means the column belongs to the
    /// group. Codes 1 and 2 put every piece under one pivot with a Sliding component, while codes 3
    /// and 4 give each run of adjacent columns its own pivot with a Leaning component. Pieces come
    /// from tiles[0] by their mask neighbours: tile[14] when alone, tile[12] between two, and
    /// tile[13] turned 90° or 270° at an end. A single-entry set always uses tile[0].
    /// </summary>
    private void GenerateDynamicTile(bool[] s, int z, byte id)
    {
        // 255 stands for no block yet. Scanning from the left, the first true column replaces it,
        // and later columns never do because they are larger.
        byte firstblock = 255;

        switch (id)
        {
            case 1: //Left -> Right
                var parentGLR = Instantiate(reference.transform, new Vector3(0, 0, z), Quaternion.identity, transform);

                for (byte i = 0; i < 5; i++)
                {
                    if (s[i])
                    {
                        if (firstblock > i)
                        {
                            firstblock = i;
                        }

                        GameObject smp = reference;
                        // Shifts the group so its leftmost piece sits at world x -2. For mask
                        // {F,T,T,F,F}, firstblock is 1, so column 1 goes to -2 and column 2 to -1.
                        // The neighbour checks still use the unshifted mask indices.
                        Vector3 pos = new Vector3(i - 2 - firstblock, 0, z);
                        if (tiles[0].tile.Length > 1)
                        {
                            bool[] near = new bool[2];
                            if (i > 0)
                            {
                                near[0] = s[i - 1];
                            }

                            if (i < 4)
                            {
                                near[1] = s[i + 1];
                            }

                            if (!near[0] && !near[1])
                            {
                                smp = Instantiate(tiles[0].tile[14], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                    parentGLR);
                            }
                            else if (near[0] && near[1])
                            {
                                smp = Instantiate(tiles[0].tile[12], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                    parentGLR);
                            }
                            else if (near[0] && !near[1])
                            {
                                smp = Instantiate(tiles[0].tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                                    parentGLR);
                            }
                            else if (!near[0] && near[1])
                            {
                                smp = Instantiate(tiles[0].tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                                    parentGLR);
                            }
                        }
                        else
                        {
                            smp = Instantiate(tiles[0].tile[0], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                parentGLR);
                        }

                        // GenerateEnemy reads levelMemory at the unshifted column i, so each piece
                        // carries the object of its own source cell.
                        GenerateEnemy(i, z, smp);
                    }
                }

                // The Sliding component goes on the pivot that parents every piece of this row.
                Sliding slideGird = parentGLR.gameObject.AddComponent<Sliding>();
                // steps equals the leftward shift just applied, which is 1 in the example above.
                slideGird.steps = firstblock;

                break;
            case 2: //Right -> Left
                // Mirror of case 1: secondclock ends as the rightmost true column, found first
                // when scanning down from column 4.
                byte secondclock = 0;
                var parentGRL = Instantiate(reference.transform, new Vector3(0, 0, z), Quaternion.identity, transform);
                // A byte cannot go below 0, so the loop ends when i-- wraps 0 round to 255 and
                // fails the i < 5 test.
                for (byte i = 4; (i >= 0) && (i < 5); i--)
                {
                    if (s[i])
                    {
                        if (secondclock < i)
                        {
                            secondclock = i;
                        }

                        GameObject sdp = reference;
                        // Shifts the group so its rightmost piece sits at world x 2. For mask
                        // {F,F,T,T,F}, secondclock is 3, so column 3 goes to 2 and column 2 to 1.
                        Vector3 pos = new Vector3(i + 2 - secondclock, 0, z);
                        if (tiles[0].tile.Length > 1)
                        {
                            bool[] near = new bool[2];
                            if (i > 0)
                            {
                                near[0] = s[i - 1];
                            }

                            if (i < 4)
                            {
                                near[1] = s[i + 1];
                            }

                            if (!near[0] && !near[1])
                            {
                                sdp = Instantiate(tiles[0].tile[14], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                    parentGRL);
                            }
                            else if (near[0] && near[1])
                            {
                                sdp = Instantiate(tiles[0].tile[12], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                    parentGRL);
                            }
                            else if (near[0] && !near[1])
                            {
                                sdp = Instantiate(tiles[0].tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                                    parentGRL);
                            }
                            else if (!near[0] && near[1])
                            {
                                sdp = Instantiate(tiles[0].tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                                    parentGRL);
                            }
                        }
                        else
                        {
                            sdp = Instantiate(tiles[0].tile[0], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                parentGRL);
                        }

                        GenerateEnemy(i, z, sdp);
                    }
                }

                Sliding withRight = parentGRL.gameObject.AddComponent<Sliding>();
                // steps comes out as 4 - secondclock, which is 1 in the example, matching the
                // rightward shift. The int result is turned into a string and parsed back into a
                // byte.
                withRight.steps = byte.Parse(((secondclock - 4) * (-1)).ToString());
                // mirrored distinguishes this right-to-left row from the case 1 row for Sliding.
                withRight.mirrored = true;

                break;
            case 3: //.><..><.
            case 4: //..<>..<>
                // Holds the pivot of the current run across loop iterations. Every run begins at
                // an unassigned true column, which replaces this value before any piece is
                // parented to it.
                Transform parentLeftCenter = reference.transform;
                bool[] noAssigned = { true, true, true, true, true };
                // Code 3 keeps 25 and code 4 uses -25; the value goes to every run's
                // Leaning.angle.
                float angle = 25;
                if (id == 4)
                {
                    angle = -25;
                }

                for (byte i = 0; i < 5; i++)
                {
                    if (s[i])
                    {
                        if (noAssigned[i])
                        {
                            bool connecting = true;
                            // bind is the centre column of the run, and the default covers a run
                            // that reaches the last column. Example: for mask {T,T,F,T,T}, the run
                            // 0 to 1 stops at u = 2, giving bind 0.5 and a pivot at x -1.5. The
                            // run 3 to 4 hits the end, giving Lerp(3, 4, 0.5) = 3.5 and a pivot at
                            // x 1.5.
                            float bind = Mathf.Lerp(i, s.Length - 1, 0.5f);
                            for (byte u = i; u < s.Length && connecting; u++)
                            {
                                if (s[u])
                                {
                                    // Columns claimed by this run are cleared in noAssigned, so
                                    // the later columns of the run reuse this pivot instead of
                                    // creating another.
                                    noAssigned[u] = false;
                                }
                                else
                                {
                                    connecting = false;
                                    bind = Mathf.Lerp(i, u - 1, 0.5f);
                                }
                            }

                            // The pivot is placed at world x -2 + bind in row z with identity
                            // rotation, parented to this generator.
                            parentLeftCenter = Instantiate(reference.transform, new Vector3(-2 + bind, 0, z),
                                Quaternion.identity,
                                transform);
                            // Each run gets its own Leaning component with the shared angle.
                            Leaning leanable = parentLeftCenter.gameObject.AddComponent<Leaning>();
                            leanable.angle = angle;
                        }

                        GameObject slp = reference;
                        // Pieces keep their unshifted column positions; only the pivot sits at the
                        // run centre.
                        Vector3 pos = new Vector3(i - 2, 0, z);
                        if (tiles[0].tile.Length > 1)
                        {
                            bool[] near = new bool[2];
                            if (i > 0)
                            {
                                near[0] = s[i - 1];
                            }

                            if (i < 4)
                            {
                                near[1] = s[i + 1];
                            }

                            if (!near[0] && !near[1])
                            {
                                slp = Instantiate(tiles[0].tile[14], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                    parentLeftCenter);
                            }
                            else if (near[0] && near[1])
                            {
                                slp = Instantiate(tiles[0].tile[12], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                    parentLeftCenter);
                            }
                            else if (near[0] && !near[1])
                            {
                                slp = Instantiate(tiles[0].tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                                    parentLeftCenter);
                            }
                            else if (!near[0] && near[1])
                            {
                                slp = Instantiate(tiles[0].tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                                    parentLeftCenter);
                            }
                        }
                        else
                        {
                            slp = Instantiate(tiles[0].tile[0], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                                parentLeftCenter);
                        }

                        GenerateEnemy(i, z, slp);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Places the object for the cell's enemyID on tile, parented to it. A DestroyObj is added
    /// first to forcedInstance if given, otherwise to tile, so even cells with enemyID 0 get one.
    /// Inside a moverAuto group, IDs 108 to 111 set the group's step and marker and return. The
    /// fixed IDs use main prefabs or specific objs entries, and other IDs go through objs[enemyID -
    /// 1].
    /// </summary>
    private void GenerateEnemy(int x, int z, GameObject tile, GameObject forcedInstance = null)
    {
        // The object type is read from the table here, so callers only pass coordinates and the
        // target objects.
        int enemyID = levelMemory[x, z].enemyID;
        GameObject targetObject = tile;

        
        if (forcedInstance != null)
        {
            targetObject = forcedInstance;
        }
        
        
        DestroyObj kDO = targetObject.AddComponent<DestroyObj>();
        // DestroyObj gets the progress transform and the global delete position. The default case
        // below may replace deletePos with the object's own value.
        kDO.progressPos = levelProgress;
        kDO.deletePos = GlobalValues.MainValues.deletePos;
        

        // The range admits IDs 108 to 246, but only 108 to 111 act below. Other IDs in the range,
        // and these IDs on tiles outside a moverAuto group, continue to the main switch.
        if (enemyID > 107 && enemyID < 247)
        {
            // For mover pieces, the tile's parent is the pivot made by GenerateMoverBase, which
            // carries the manager. A parent without ManagerDynamicGroups skips this block.
            ManagerDynamicGroups manager = tile.transform.parent.GetComponent<ManagerDynamicGroups>();
            if (manager != null)
            {
                if (manager.groupType == ManagerDynamicGroups.GroupType.moverAuto)
                {
                    // autoX and autoY hold the group's unit step: 108 gives (-1, 0), 109 gives (0,
                    // 1), 110 gives (1, 0) and 111 gives (0, -1).
                    switch (enemyID)
                    {
                        case 108: //left
                            manager.autoX = -1;
                            manager.autoY = 0;
                            break;
                        case 109: //up
                            manager.autoX = 0;
                            manager.autoY = 1;
                            break;
                        case 110: //right
                            manager.autoX = 1;
                            manager.autoY = 0;
                            break;
                        case 111: //down
                            manager.autoX = 0;
                            manager.autoY = -1;
                            break;
                    }

                    // The marker is main[0] turned 270, 0, 90 or 180 degrees about y, stored as
                    // the manager's moverActivator and given materials[3]. Returning skips the
                    // main switch, so it gets no levelVisuals entry.
                    switch (enemyID)
                    {
                        case 108: //left
                            manager.moverActivator =
                                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 270, 0),
                                    tile.transform).GetComponent<MoverVisual>();
                            manager.moverActivator.SetMaterial(materials[3]);
                            return;
                        case 109: //up
                            manager.moverActivator =
                                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 0, 0),
                                    tile.transform).GetComponent<MoverVisual>();
                            manager.moverActivator.SetMaterial(materials[3]);
                            return;
                        case 110: //right
                            manager.moverActivator =
                                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 90, 0),
                                    tile.transform).GetComponent<MoverVisual>();
                            manager.moverActivator.SetMaterial(materials[3]);
                            return;
                        case 111: //down
                            manager.moverActivator =
                                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 180, 0),
                                    tile.transform).GetComponent<MoverVisual>();
                            manager.moverActivator.SetMaterial(materials[3]);
                            return;
                    }
                }
            }
        }

        // Reached by every ID not handled by the block above. ID 0 places nothing, but the
        // DestroyObj added earlier stays.
        switch (enemyID)
        {
            case 0:
                break;
            // IDs 64 to 67, 224 and 238 instantiate fixed main prefabs, store them as the cell's
            // Enemy and pass the cell's enemyArgs to SetUp. Turret, LaserBlock, DoorGate and
            // TvGate also receive the coordinates and this generator.
            case 64:
                levelVisuals[x + 1, z].Enemy = Instantiate(main[1], tile.transform.position, Quaternion.Euler(0, 0, 0),
                    tile.transform);
                var ts = levelVisuals[x + 1, z].Enemy.GetComponent<Turret>();
                ts.SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                break;
            case 65:
                levelVisuals[x + 1, z].Enemy =
                    Instantiate(main[2], tile.transform.position,
                        Quaternion.identity, tile.transform);
                var bps = levelVisuals[x + 1, z].Enemy.GetComponent<ButtonPlate>();
                bps.SetUp(levelMemory[x, z].enemyArgs);
                break;
            
            case 66:
                levelVisuals[x + 1, z].Enemy = Instantiate(main[3], tile.transform.position, Quaternion.Euler(0, 0, 0),
                    tile.transform);
                var lb = levelVisuals[x + 1, z].Enemy.GetComponent<LaserBlock>();
                lb.SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                break;
            
            case 67:
                levelVisuals[x + 1, z].Enemy = Instantiate(main[4], tile.transform.position, Quaternion.Euler(0, 0, 0),
                    tile.transform);
                var dg = levelVisuals[x + 1, z].Enemy.GetComponent<DoorGate>();
                dg.SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                break;

            // IDs 104 to 107 place the same rotated marker as the moverAuto case, outside any
            // group, without recording it in levelVisuals.
            case 104: //left
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 270, 0), tile.transform);
                break;
            case 105: //up
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 0, 0), tile.transform);
                break;
            case 106: //right
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 90, 0), tile.transform);
                break;
            case 107: //down
                Instantiate(main[0], tile.transform.position, Quaternion.Euler(0, 180, 0), tile.transform);
                break;
            case 224:
                levelVisuals[x + 1, z].Enemy = Instantiate(main[5], tile.transform.position, Quaternion.Euler(0, 0, 0),
                    tile.transform);
                var tvgs = levelVisuals[x + 1, z].Enemy.GetComponent<TvGate>();
                tvgs.SetUp(levelMemory[x, z].enemyArgs, x, z, this);
                break;
            
            
            case 238:
                levelVisuals[x + 1, z].Enemy =
                    Instantiate(main[6], tile.transform.position,
                        Quaternion.identity, tile.transform);
                var cdbps = levelVisuals[x + 1, z].Enemy.GetComponent<ButtonPlate>();
                cdbps.SetUp(levelMemory[x, z].enemyArgs);
                break;
            
            // ID 246 uses objs[245]. Its clip start is set to the row, and one of three clip names
            // is chosen by Range(1, 4), which yields 1 to 3.
            case 246://Animation
                int randomZhuanshi =
                UnityEngine.Random.Range(1, 4);//Select 1 of 3 gemstone

                levelVisuals[x + 1, z].Enemy = Instantiate(objs[245].instance, tile.transform.position,
                    Quaternion.identity, tile.transform);
                levelVisuals[x + 1, z].Enemy.GetComponent<Animation>().startPosition = z;//passing start time


                if (randomZhuanshi == 1)
                {
                    levelVisuals[x + 1, z].Enemy.GetComponent<Animation>().animationName =
                        "zhuanshi_0";//switch different gemstone to play
                }

                if (randomZhuanshi == 2)
                {
                    levelVisuals[x + 1, z].Enemy.GetComponent<Animation>().animationName = "zhuanshi";
                }

                if (randomZhuanshi == 3)
                {
                    levelVisuals[x + 1, z].Enemy.GetComponent<Animation>().animationName = "zhuanshi_1";
                }
                
                break;
            

            // ID 247 uses objs[246] with one of six clips named "1" to "6", since Range(1, 7)
            // yields 1 to 6. The same draw also decides the randers cells marked below.
            case 247://dikuaiObject
                int lucky_dikuai = UnityEngine.Random.Range(1, 7);
                
                
                var enemyToDiKuai = Instantiate(objs[246].instance, tile.transform.position,
                    Quaternion.identity, tile.transform);
                    levelVisuals[x + 1, z].Enemy = enemyToDiKuai;
                    
                Animation da = enemyToDiKuai.GetComponent<Animation>();
                if (da != null)
                {
                    da.focalOffset += objs[enemyID - 1].mod.animationOffset;
                    da.startPosition = z;


                    if (lucky_dikuai == 1)
                    {
                        da.animationName = "1";
                    }
                    if (lucky_dikuai == 2)
                    {
                        da.animationName = "2";
                    }
                    if (lucky_dikuai == 3)
                    {
                        da.animationName = "3";
                    }
                    if (lucky_dikuai == 4)
                    {
                        da.animationName = "4";
                    }
                    if (lucky_dikuai == 5)
                    {
                        da.animationName = "5";
                    }
                    if (lucky_dikuai == 6)
                    {
                        da.animationName = "6";
                    }
                }
            // Writes 5 into two adjacent cells of this row: draws 1 or 3 mark x - 1 and x + 1,
            // draws 2 or 5 mark x - 1 and x, and draws 4 or 6 mark x and x + 1. Example: draw 4 at
            // x = 2 marks columns 2 and 3.
            if (lucky_dikuai < 7)
            {
                if(lucky_dikuai == 1 || lucky_dikuai == 3)
                {
                    GlobalValues.MainValues.randers[x-1, z] = 5;
                    GlobalValues.MainValues.randers[x+1, z] = 5;
                }
                if(lucky_dikuai == 2 || lucky_dikuai == 5)
                {
                    GlobalValues.MainValues.randers[x, z] = 5;
                    GlobalValues.MainValues.randers[x-1, z] = 5;
                }
                if(lucky_dikuai == 4 || lucky_dikuai == 6)
                {
                    GlobalValues.MainValues.randers[x, z] = 5;
                    GlobalValues.MainValues.randers[x+1, z] = 5;
                }
            }
                break;
            
            // ID 263 uses objs[262], with its PickUpActivator particle start colour set to one of
            // six colours drawn by Range(1, 7).
            case 263://addMagnetsDebug
                int luckyMagnetColor = UnityEngine.Random.Range(1, 7);               
                var magnetOffspring =
                    Instantiate(objs[262].instance, tile.transform.position,
                        Quaternion.identity, tile.transform);
                levelVisuals[x + 1, z].Enemy = magnetOffspring;
                // When part is null, the prefab's own particle colour is kept.
                ParticleSystem MagnetPart = magnetOffspring.GetComponent<PickUpActivator>().part;

                if (MagnetPart != null)
                {
                    // MainModule is a struct, but its property setters write through to the
                    // particle system, so setting startColor on this local copy changes the
                    // system.
                    var shape21 = MagnetPart.main;

                    if (luckyMagnetColor == 1)
                    {
                        Color myColor = Color.red;
                        shape21.startColor = new ParticleSystem.MinMaxGradient(myColor);
                    }
                    if (luckyMagnetColor == 2)
                    {
                        Color myColor = Color.blue;
                        shape21.startColor = new ParticleSystem.MinMaxGradient(myColor);
                    }
                    if (luckyMagnetColor == 3)
                    {
                        Color myColor = Color.green;
                        shape21.startColor = new ParticleSystem.MinMaxGradient(myColor);
                    }
                    if (luckyMagnetColor == 4)
                    {
                        Color myColor = Color.yellow;
                        shape21.startColor = new ParticleSystem.MinMaxGradient(myColor);
                    }
                    if (luckyMagnetColor == 5)
                    {
                        Color myColor = Color.white;
                        shape21.startColor = new ParticleSystem.MinMaxGradient(myColor);
                    }
                    if (luckyMagnetColor == 6)
                    {
                        Color myColor = Color.magenta;
                        shape21.startColor = new ParticleSystem.MinMaxGradient(myColor);
                    }
                }
                break;

            default:
                // Any other ID is looked up at objs[enemyID - 1]. IDs past the end of the array
                // and entries without an instance place nothing.
                if (enemyID - 1 < objs.Length && objs[enemyID - 1].instance != null)
                {
                    var sp = Instantiate(objs[enemyID - 1].instance, tile.transform.position, Quaternion.identity,
                        tile.transform);
                    // The rotation is reset and then overwritten by the objs modifiers, so the
                    // final orientation and scale come entirely from mod.
                    sp.transform.rotation = Quaternion.Euler(0, 0, 0);
                    ObjDefinitions objScript = sp.GetComponent<ObjDefinitions>();

                    sp.transform.localScale = objs[enemyID - 1].mod.scaleModifier;
                    sp.transform.eulerAngles = objs[enemyID - 1].mod.rotationModifier;
                    levelVisuals[x + 1, z].Enemy = sp;
                    // This case also stores tile as the cell's Tile. For forcedInstance callers,
                    // that is the animated child rather than the root.
                    levelVisuals[x + 1, z].Tile = tile;
                    Animation mAnim = sp.GetComponent<Animation>();
                    if (mAnim != null)
                    {
                        mAnim.focalOffset += objs[enemyID - 1].mod.animationOffset;
                        mAnim.startPosition = z;
                    }

                    // The object's own deletePos replaces the global one set on the DestroyObj
                    // above.
                    kDO.deletePos = objScript.enemySe.deletePos;
                    if (objScript.enemySe.shadow.Length != 0 &&
                        tile.GetComponent<MeshRenderer>() != null)
                    {
                        for (int i = 0; i < objScript.enemySe.shadow.Length; i++)
                        {
                            // Each shadow renderer gets a copy of its shared material array with
                            // slot materialIndex[i] replaced by the tile's shared material.
                            // Assigning to materials gives that renderer its own material
                            // instances. The block is skipped when the tile has no MeshRenderer.
                            Material[] mats = objScript.enemySe.shadow[i].sharedMaterials;
                            mats[objScript.enemySe.materialIndex[i]] =
                                tile.GetComponent<MeshRenderer>().sharedMaterial;
                            objScript.enemySe.shadow[i].materials = mats;
                        }
                    }
                }

                break;
        }

        
    }

    /// <summary>
    /// Builds one auto-tiled ground piece at world (x - 2, 0, z) under parent and records it as the
    /// cell's Tile. The variant of tile.tile and its rotation, in 90° steps, come from which of the
    /// eight surrounding cells share id. When the set has more than one entry, entries 0 to 14 are
    /// used.
    /// </summary>
    private GameObject SpawnGround(int x, int z, int id, TileSet tile, Transform parent)
    {
        Vector3 pos = new Vector3(x - 2, 0, z);
        GameObject newGround;
        // A set with a single entry skips the neighbour analysis and always uses tile[0].
        if (tile.tile.Length > 1)
        {
            // Neighbour flags by index, with up meaning +z: 0 is up-left (x-1, z+1), 1 up (x,
            // z+1), 2 up-right, 3 left, 4 right, 5 down-left, 6 down and 7 down-right.
            // Out-of-range neighbours stay false, and the upper row only counts when z + 1 is
            // below the last row of levelMemory.
            bool[] near = new bool[8];
            if (x > 0 && z < levelMemory.GetLength(1) - 2)
            {
                if (id == levelMemory[x - 1, z + 1].ID)
                {
                    near[0] = true;
                }
            }

            if (z < levelMemory.GetLength(1) - 2)
            {
                if (id == levelMemory[x, z + 1].ID)
                {
                    near[1] = true;
                }
            }

            if (x < levelMemory.GetLength(0) - 1 && z < levelMemory.GetLength(1) - 2)
            {
                if (id == levelMemory[x + 1, z + 1].ID)
                {
                    near[2] = true;
                }
            }

            if (x > 0)
            {
                if (id == levelMemory[x - 1, z].ID)
                {
                    near[3] = true;
                }
            }

            if (x < levelMemory.GetLength(0) - 1)
            {
                if (id == levelMemory[x + 1, z].ID)
                {
                    near[4] = true;
                }
            }

            if (x > 0 && z > 0)
            {
                if (id == levelMemory[x - 1, z - 1].ID)
                {
                    near[5] = true;
                }
            }

            if (z > 0)
            {
                if (id == levelMemory[x, z - 1].ID)
                {
                    near[6] = true;
                }
            }

            if (z > 0 && x < levelMemory.GetLength(0) - 1)
            {
                if (id == levelMemory[x + 1, z - 1].ID)
                {
                    near[7] = true;
                }
            }

            // A cell whose eight neighbours all match skips this block and gets tile[0] from the
            // else branch further down.
            if (!near[0] || !near[1] || !near[2] || !near[3] || !near[4] || !near[5] || !near[6] || !near[7])
            {
                // With no orthogonal neighbour, the piece is tile[14] from the else at the end of
                // this block. Otherwise the first matching condition below wins, so their order
                // decides overlapping patterns.
                if (near[1] || near[3] || near[4] || near[6])
                {
                    if (near[1] && near[2] && !near[3] && near[4] && near[6] && near[7])
                    {
                        // The first group of patterns uses tile[6] and tile[10], keyed mainly on
                        // one missing orthogonal side and its adjacent diagonals.
                        newGround = Instantiate(tile.tile[6], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[3] && !near[4] && near[5] && near[6])
                    {
                        newGround = Instantiate(tile.tile[6], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[1] && near[3] && near[4] && near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[6], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[2] && near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[6], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[1] && !near[3] && near[4] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[10], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (!near[1] && near[3] && !near[4] && near[5] && near[6])
                    {
                        newGround = Instantiate(tile.tile[10], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[3] && !near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[10], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (near[1] && near[2] && !near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[10], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[1] && near[3] && near[4] && !near[6])
                    {
                        // Straight runs use tile[12]: neighbours on the left and right only give
                        // 0°, and up and down only give 90° on the next branch.
                        newGround = Instantiate(tile.tile[12], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[1] && !near[3] && !near[4] && near[6])
                    {
                        newGround = Instantiate(tile.tile[12], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[1] && !near[3] && !near[4] && !near[6])
                    {
                        // Single-neighbour ends use tile[13], rotated 0, 90, 270 or 180 degrees
                        // for a neighbour up, left, right or down respectively.
                        newGround = Instantiate(tile.tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (!near[1] && near[3] && !near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (!near[1] && !near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[1] && !near[3] && !near[4] && near[6])
                    {
                        newGround = Instantiate(tile.tile[13], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[0] && near[1] && !near[2] && near[3] && near[4] && !near[5] && near[6] && !near[7])
                    {
                        // From here on the patterns also test diagonals, which separates corner
                        // and interior variants. For example, all four orthogonal neighbours with
                        // no diagonal give tile[5].
                        newGround = Instantiate(tile.tile[5], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[0] && near[1] && !near[2] && near[3] && near[4] && !near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[4], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[2] && near[3] && near[4] && !near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[4], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (!near[0] && near[1] && !near[2] && near[3] && near[4] && near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[4], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[0] && near[1] && !near[2] && near[3] && near[4] && !near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[4], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[0] && near[1] && !near[2] && near[3] && near[4] && near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[2], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[0] && near[1] && !near[2] && near[3] && near[4] && near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[2], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[2] && near[3] && near[4] && !near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[2], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[2] && near[3] && near[4] && !near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[2], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[2] && near[3] && near[4] && near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[3], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[0] && near[1] && !near[2] && near[3] && near[4] && !near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[3], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[2] && near[3] && near[4] && near[5] && near[6] && near[7])
                    {
                        // Example: every neighbour except up-left gives tile[1] at 90°. The next
                        // three branches rotate the same piece for the other missing diagonal.
                        newGround = Instantiate(tile.tile[1], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[0] && near[1] && !near[2] && near[3] && near[4] && near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[1], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[2] && near[3] && near[4] && !near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[1], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[2] && near[3] && near[4] && near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[1], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[1] && near[3] && near[4] && !near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[9], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[1] && !near[2] && !near[3] && near[4] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[9], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (!near[0] && near[1] && !near[2] && near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[9], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[3] && !near[4] && !near[5] && near[6])
                    {
                        newGround = Instantiate(tile.tile[9], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[1] && !near[3] && near[4] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[11], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[1] && !near[2] && !near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[11], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[3] && !near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[11], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[1] && near[3] && !near[4] && !near[5] && near[6])
                    {
                        newGround = Instantiate(tile.tile[11], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (!near[1] && near[3] && near[4] && near[5] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[7], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[1] && !near[2] && !near[3] && near[4] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[7], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[2] && near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[7], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (near[0] && near[1] && near[3] && !near[4] && !near[5] && near[6])
                    {
                        newGround = Instantiate(tile.tile[7], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else if (!near[1] && near[3] && near[4] && !near[5] && near[6] && near[7])
                    {
                        newGround = Instantiate(tile.tile[8], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                    else if (near[1] && near[2] && !near[3] && near[4] && near[6] && !near[7])
                    {
                        newGround = Instantiate(tile.tile[8], pos, Quaternion.Euler(new Vector3(90, 0, 90)),
                            parent);
                    }
                    else if (near[0] && near[1] && !near[2] && near[3] && near[4] && !near[6])
                    {
                        newGround = Instantiate(tile.tile[8], pos, Quaternion.Euler(new Vector3(90, 0, 180)),
                            parent);
                    }
                    else if (!near[0] && near[1] && near[3] && !near[4] && near[5] && near[6])
                    {
                        newGround = Instantiate(tile.tile[8], pos, Quaternion.Euler(new Vector3(90, 0, 270)),
                            parent);
                    }
                    else
                    {
                        // Orthogonal combinations not matched above fall back to tile[0] at 0°.
                        newGround = Instantiate(tile.tile[0], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                            parent);
                    }
                }
                else
                {
                    newGround = Instantiate(tile.tile[14], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                        parent);
                }
            }
            else
            {
                newGround = Instantiate(tile.tile[0], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                    parent);
            }
        }
        else
        {
            newGround = Instantiate(tile.tile[0], pos, Quaternion.Euler(new Vector3(90, 0, 0)),
                parent);
        }

        // Written on every path, including pieces parented to a group pivot; callers that also
        // store the result write the same object again.
        levelVisuals[x + 1, z].Tile = newGround;
        return newGround;
    }
}
