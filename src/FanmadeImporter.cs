using UnityEngine;
using UnityEngine.UI;
using SimpleFileBrowser;

public class FanmadeImporter : MonoBehaviour
{
    /// <summary>
    /// Maps a tile id to a ground value, an enemy value and a collect flag.
    /// </summary>
    [System.Serializable]
    public class TileIDSet
    {
        public int id;
        public int ground;
        public int enemy;
        public bool collect;
    }

    public TileIDSet[] tileIdMap;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void Import()
    {

    }
}
