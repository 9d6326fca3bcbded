/*
 * Turns a text spec into a group of child tiles, marks their cells in the shared gameEvents.i grid
 * and slides the tiles into place as the level progress transform nears. SetUp parses the spec,
 * spawns the tiles through GenerateTile and starts two coroutines. Each coroutine first waits for
 * a GlobalValues.MainValues field, so SetUp may run before Start has set progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExtensionTile
{
    public int offSetX;
    public int offSetZ;
    /// <summary>
    /// Layer 0 to 2, set by SetUp; GenerateTile spawns the tile at an x offset of slot - 1 from
    /// this object.
    /// </summary>
    public byte slot;

    [HideInInspector]
    public GameObject tile;
    [HideInInspector]
    public ExtendTileObject tileFunc;
}

public class ExtendTile : MonoBehaviour
{
    public ExtendTileObject reference;
    public GameObject emptyReference;
    public GameObject[] initialTiles;
    public ExtensionTile[] tiles;
    private Transform progress;

    private GameEvents gameEvents;

    private int x;
    private int z;

    public byte type;

    void Start()
    {
        progress = GlobalValues.MainValues.levelProgress;
    }

    public void SetUp(string args, int x, int z)
    {
        this.x = x;
        this.z = z;
        // On "Nan" only the cell is stored, so no tiles are built, nothing is spawned and no
        // coroutine starts.
        if (args.Equals("Nan")) return;
        // Fields 1 to 3 are layers of '_'-separated "x.z" offsets, and field 0 is not read.
        // "0/1.2_0.3/2.0/-1.4" gives four tiles with slots 0, 0, 1 and 2.
        string[] splitArgs = args.Split(new char[] { '/' });

        tiles = new ExtensionTile[splitArgs[1].Split(new char[] { '_' }).Length + splitArgs[2].Split(new char[] { '_' }).Length + splitArgs[3].Split(new char[] { '_' }).Length];
        int k = 0;
        for(int i = 1; i <= 3; i++)
        {
            string[] layer = splitArgs[i].Split(new char[] { '_' });
            foreach (string s in layer)
            {
                string[] pos = s.Split(new char[] { '.' });
                tiles[k] = new ExtensionTile
                {
                    offSetX = int.Parse(pos[0]),
                    offSetZ = int.Parse(pos[1]),
                    slot = (byte)(i - 1)
                };
                k++;
            }
        }
        GenerateTile();
        StartCoroutine(UpdateCollision());
        StartCoroutine(UpdateTile());
    }

    IEnumerator UpdateCollision()
    {
        while(GlobalValues.MainValues.gameEvents == null)
        {
            yield return null;
        }
        gameEvents = GlobalValues.MainValues.gameEvents;
        gameEvents.i[x, z] = 1;
        gameEvents.i[x + 1, z] = 1;
        gameEvents.i[x + 2, z] = 1;

        foreach (ExtensionTile element in tiles)
        {
            // Columns outside 0 to 6 are skipped: x = 2 with offSetX 5 gives column 8, so that
            // tile marks nothing.
            int phantomX = x + element.offSetX + 1;
            if (phantomX >= 0 && phantomX < 7)
            {
                gameEvents.i[phantomX, z + element.offSetZ] = 1;
            }
        } 
    }

    private void GenerateTile()
    {
        foreach (ExtensionTile element in tiles)
        {
            GameObject tile = Instantiate(reference, new Vector3(transform.position.x + element.slot - 1, -0.0001f, transform.position.z), Quaternion.identity, transform).gameObject;
            element.tileFunc = tile.GetComponent<ExtendTileObject>();
            element.tile = tile;
        }
    }

    IEnumerator UpdateTile()
    {
        while(progress == null)
        {
            yield return null;
        }

        // Continues only once progress is within 4 units of this object's z.
        while(transform.position.z > (progress.position.z + 4))
        {
            yield return null;
        }

        foreach (ExtensionTile element in tiles)
        {
            // A tile with offSetZ 5 on an object at z 20 gets a flicker threshold of 20 - 1.5 + 2
            // = 20.5.
            element.tileFunc.Activate(transform.position.z - 1.5f  + (element.offSetZ / 2.5f));
        }

        foreach(GameObject i in initialTiles)
        {
            i.GetComponent<ExtendTileObject>().Activate(transform.position.z - 1.5f);
        }
        var timer = 0.0f;
        while (timer <= 1.0f)
        {
            // InverseLerp clamps, so t goes from 0 to 1 as progress runs from z - 4 to z, then
            // stays at 1 and holds each tile at (offSetX, 0, offSetZ). Halfway, a slot 2 tile
            // headed for (3, 0, 2) sits near (2, 0, 1).
            timer = Mathf.InverseLerp((transform.position.z -4.0f), (transform.position.z), progress.position.z);
            foreach (ExtensionTile element in tiles)
            {
                element.tile.transform.localPosition = Vector3.Lerp(new Vector3(element.slot - 1, -0.0001f, 0f), new Vector3(element.offSetX, 0.0f, element.offSetZ), timer);
            }
            yield return null;
        }
    }

    IEnumerator RequestDelete()
    {
        while(progress.position.z > transform.position.z + 10)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}
