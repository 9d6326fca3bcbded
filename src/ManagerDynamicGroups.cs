using UnityEngine;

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

    public void TriggerGroup(GameEvents gameEvents, int z, Transform ball)
    {
    }

    public void TriggerGroup(int dx, int dz, GameEvents gameEvents, int z, int x)
    {
    }
}
