using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of connected ground tiles that TileGenerator builds under this object: a fragile group
/// drops behind the ball once touched; a mover slides one cell when the ball steps on one of its
/// arrows, or by itself (moverAuto) when the ball comes near. Its cells in GameEvents and
/// TileGenerator.levelVisuals follow the tiles.
/// </summary>
public class ManagerDynamicGroups : MonoBehaviour
{
    public enum GroupType { fragile, mover, moverAuto }

    public TileGenerator tileGenerator;
    public LevelDecompiler levelDecompiler;
    public GameStats gameStats;
    public Material activeMaterial;
    public GroupType groupType;
    public int autoX;
    public int autoY;
    public MoverVisual moverActivator;

    public float moveTime = 0.3f;

    // Each tile's cell as placed in the level (lane, row) and where it stands now.
    private Dictionary<Transform, int[]> origin;
    private Dictionary<Transform, int[]> cell;
    private bool triggered;
    private bool moving;

    void Update()
    {
        if (groupType != GroupType.moverAuto || triggered || GlobalValues.MainValues.gameEvents == null)
        {
            return;
        }
        float front = float.MaxValue;
        foreach (Transform tile in transform)
        {
            front = Mathf.Min(front, tile.position.z);
        }
        if (GlobalValues.MainValues.ball.position.z + GlobalValues.MainValues.moveReactionDistance >= front)
        {
            triggered = true;
            if (moverActivator != null)
            {
                moverActivator.Active();
            }
            StartCoroutine(Move(autoX, autoY, GlobalValues.MainValues.gameEvents));
        }
    }

    private void Cells()
    {
        if (cell != null)
        {
            return;
        }
        origin = new Dictionary<Transform, int[]>();
        cell = new Dictionary<Transform, int[]>();
        foreach (Transform tile in transform)
        {
            int[] at = { Mathf.RoundToInt(tile.position.x) + 2, Mathf.RoundToInt(tile.position.z) };
            origin[tile] = at;
            cell[tile] = (int[])at.Clone();
        }
    }

    /// <summary>
    /// A fragile group: takes the active material and its tiles drop as the ball passes them.
    /// </summary>
    public void TriggerGroup(GameEvents gameEvents, int z, Transform ball)
    {
        if (triggered)
        {
            return;
        }
        triggered = true;
        Cells();
        foreach (Transform tile in cell.Keys)
        {
            MeshRenderer render = tile.GetComponent<MeshRenderer>();
            if (render != null)
            {
                render.material = activeMaterial;
            }
            StartCoroutine(Drop(tile, gameEvents, ball));
        }
    }

    private IEnumerator Drop(Transform tile, GameEvents gameEvents, Transform ball)
    {
        int[] at = cell[tile];
        while (tile != null && ball.position.z < at[1] + 0.5f)
        {
            yield return null;
        }
        if (tile == null)
        {
            yield break;
        }
        gameEvents.i[at[0] + 1, at[1]] = 0;
        foreach (DynamicMove riding in tile.GetComponentsInChildren<DynamicMove>())
        {
            riding.Trigger(true, 0, 0);
        }
        Vector3 pos = tile.localPosition;
        float progress = 0;
        while (progress < 1 && tile != null)
        {
            progress = Mathf.Clamp(progress + Time.deltaTime, 0, 1);
            pos.y = GlobalValues.MainValues.curves[9].Evaluate(progress * 1.25f);
            tile.localPosition = pos;
            yield return null;
        }
        if (tile != null)
        {
            Destroy(tile.gameObject);
        }
    }

    /// <summary>
    /// A mover: the arrow at column x, row z of the enemy grid slides the group by (dx, dz), once.
    /// </summary>
    public void TriggerGroup(int dx, int dz, GameEvents gameEvents, int z, int x)
    {
        if (moving)
        {
            return;
        }
        for (int layer = 0; layer < gameEvents.j.GetLength(0); layer++)
        {
            if (gameEvents.j[layer, x, z] >= 8 && gameEvents.j[layer, x, z] <= 11)
            {
                gameEvents.j[layer, x, z] = 0;
            }
        }
        StartCoroutine(Move(dx, dz, gameEvents));
    }

    private IEnumerator Move(int dx, int dz, GameEvents gameEvents)
    {
        moving = true;
        Cells();
        // What rides on the group is found at its new cells by its neighbours from now on; the
        // collision cells move once the tiles are there.
        List<KeyValuePair<int[], TileGenerator.Storage>> visuals = new List<KeyValuePair<int[], TileGenerator.Storage>>();
        foreach (int[] at in cell.Values)
        {
            visuals.Add(new KeyValuePair<int[], TileGenerator.Storage>(at, tileGenerator.levelVisuals[at[0] + 1, at[1]]));
            tileGenerator.levelVisuals[at[0] + 1, at[1]] = new TileGenerator.Storage();
        }
        foreach (KeyValuePair<int[], TileGenerator.Storage> v in visuals)
        {
            if (v.Key[0] + 1 + dx >= 0 && v.Key[0] + 1 + dx < tileGenerator.levelVisuals.GetLength(0) && v.Key[1] + dz >= 0)
            {
                tileGenerator.levelVisuals[v.Key[0] + 1 + dx, v.Key[1] + dz] = v.Value;
            }
        }
        foreach (DynamicMove riding in GetComponentsInChildren<DynamicMove>())
        {
            riding.Trigger(false, dx, dz);
        }
        foreach (DoorGate riding in GetComponentsInChildren<DoorGate>())
        {
            riding.DynamicUpdate(false, dx, dz);
        }
        foreach (TvGate riding in GetComponentsInChildren<TvGate>())
        {
            riding.DynamicUpdate(false, dx, dz);
        }

        Vector3 start = transform.position;
        Vector3 end = start + new Vector3(dx, 0, dz);
        float t = 0;
        while (t < 1)
        {
            t = Mathf.Clamp(t + Time.deltaTime / moveTime, 0, 1);
            transform.position = Vector3.Lerp(start, end, t);
            yield return null;
        }

        // The cells move together: all are read and cleared first, then written at their new place.
        List<KeyValuePair<int[], byte>> ground = new List<KeyValuePair<int[], byte>>();
        List<KeyValuePair<int[], byte>> enemies = new List<KeyValuePair<int[], byte>>();
        foreach (KeyValuePair<Transform, int[]> tile in cell)
        {
            int[] at = tile.Value;
            ground.Add(Take(gameEvents.i, at[0] + 1, at[1]));
            foreach (LevelDecompiler.CollisionBlock block in Footprint(origin[tile.Key]))
            {
                enemies.Add(Take(gameEvents.j, block.yLayer, at[0] + block.x + 3, at[1] + block.z));
            }
            at[0] += dx;
            at[1] += dz;
        }
        foreach (KeyValuePair<int[], byte> c in ground)
        {
            Put(gameEvents.i, c.Key[0] + dx, c.Key[1] + dz, c.Value);
        }
        foreach (KeyValuePair<int[], byte> c in enemies)
        {
            Put(gameEvents.j, c.Key[0], c.Key[1] + dx, c.Key[2] + dz, c.Value);
        }
        moving = false;
    }

    // The enemy cells of what stands on the tile placed at (lane, row).
    private LevelDecompiler.CollisionBlock[] Footprint(int[] placed)
    {
        int enemyID = tileGenerator.levelMemory[placed[0], placed[1]].enemyID;
        if (enemyID < 1 || enemyID > tileGenerator.objs.Length || tileGenerator.objs[enemyID - 1].collisionID < 1)
        {
            return new LevelDecompiler.CollisionBlock[0];
        }
        return levelDecompiler.collisionBlock[tileGenerator.objs[enemyID - 1].collisionID - 1].block;
    }

    private static KeyValuePair<int[], byte> Take(byte[,] grid, int x, int z)
    {
        byte value = 0;
        if (x >= 0 && x < grid.GetLength(0) && z >= 0 && z < grid.GetLength(1))
        {
            value = grid[x, z];
            grid[x, z] = 0;
        }
        return new KeyValuePair<int[], byte>(new[] { x, z }, value);
    }

    private static KeyValuePair<int[], byte> Take(byte[,,] grid, int layer, int x, int z)
    {
        byte value = 0;
        if (x >= 0 && x < grid.GetLength(1) && z >= 0 && z < grid.GetLength(2))
        {
            value = grid[layer, x, z];
            grid[layer, x, z] = 0;
        }
        return new KeyValuePair<int[], byte>(new[] { layer, x, z }, value);
    }

    private static void Put(byte[,] grid, int x, int z, byte value)
    {
        if (x >= 0 && x < grid.GetLength(0) && z >= 0 && z < grid.GetLength(1) && value != 0)
        {
            grid[x, z] = value;
        }
    }

    private static void Put(byte[,,] grid, int layer, int x, int z, byte value)
    {
        if (x >= 0 && x < grid.GetLength(1) && z >= 0 && z < grid.GetLength(2) && value != 0)
        {
            grid[layer, x, z] = value;
        }
    }
}
