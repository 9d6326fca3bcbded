/*
 * Runs a five-lane level editor: it turns mouse clicks into placements on a grid five lanes wide
 * and 8192 rows long, and exports the result through ld. Each cell has a level record in levelData
 * and a scene record in nodes, which hold the same [lane, row] indices. Update sends clicks to the
 * parameterless SetTile, which either places ground, enemies, items, themes, filters and the start
 * row, or erases them, based on canBuild and placementIndex. Start sets up the grid and can run
 * Import, which turns a fanmade text file into tiles through LoadTile. SaveLevel works out the
 * used length and counters, then hands settings and data to ld.
 */
using SimpleFileBrowser;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GlobalValues;

public class Editor1 : MonoBehaviour
{
	#region Editor Items
	/// <summary>
	/// Zero puts the click handler in erase mode. Any positive value is placed as the object ID,
	/// and Select sets it to 1.
	/// </summary>
	public int placementIndex;
	/// <summary>
	/// Passed as the Args string for every placement made by a click.
	/// </summary>
	public string placementArgs = "n";
    public ThemeCapsule[] themes = new ThemeCapsule[1];
    public FilterCapsule[] filters = new FilterCapsule[0];
    /// <summary>
    /// Click mode read by SetTile: 0 does nothing, 1 ground, 2 enemy, 3 item, 4 theme, 5 start row,
    /// 6 filter. Update repeats modes below 5 while the button is held and fires modes 5 and 6 once
    /// per press.
    /// </summary>
    public byte canBuild;
    public string Shadow = "true";
    /// <summary>
    /// While true, Update ignores the mouse. Theme, filter and custom-object editing set it, and
    /// Interactable(true) clears it.
    /// </summary>
    public bool cantInteract;
    /// <summary>
    /// Indices used here: 0 shadow, 2 the Wangge toggle, 5 level length, 6 gem count, 7 crown
    /// count, 8 portal, 9 Wudi. Flags are stored as the strings "true"/"false".
    /// </summary>
    public string[] levelSettings = new string[0];
    public string levelHeader = "RSR380-1b;null;false;null;7;36;0;0;false;false;false;";
	public EditorSelectionMenu slots;
	public EditorThemeSettings themeEditor;
	public EditorFilterSettings filterEditor;
	public LevelDecompiler ld;
	public LevelSettingsManager settings;
	public CustomObjManager objManager;

    public Transform themeIndicator;
    public Transform filterIndicator;
    public GameObject startPosIndicator;
    public GameObject checkMark;
    public GameObject checkMark2;
    public GameObject checkMark3;
    public GameObject checkMark4;
    public GameObject Wangge;
    public GameObject FI;

    /// <summary>
    /// Indexed [lane 0..4, row 0..8191]. A zero ID or enemyID means the slot is empty.
    /// </summary>
    public dataCapsule[,] levelData;

    #region Private Variables
    /// <summary>
    /// Counted while placing and lowered on erase. SetTile caps crowns at 3 and gems at 30.
    /// </summary>
    int crowns;
	int gems;
	int boxes;
	Camera mainCamera;
	/// <summary>
	/// Per-cell scene objects with the same [lane, row] shape as levelData. They record what was
	/// instantiated so the click logic can test whether a cell is occupied.
	/// </summary>
	Editor1.Object[,] nodes;
	GameObject startPosView;
	Coroutine customCheck;
	/// <summary>
	/// Start outside the 0..4 lane range, so the first cell clicked never matches the last-checked
	/// cell.
	/// </summary>
	int CustomCheckX = -30;
	int CustomCheckY = -30;
	#endregion
	#endregion

	#region UnityMessages
	private void Start()
    {
        //设置开关状态
        checkMark.SetActive(levelSettings[8] == "true");
        checkMark2.SetActive(levelSettings[9] == "true");
        checkMark3.SetActive(levelSettings[2] == "true");
        checkMark4.SetActive(levelSettings[0] == "true");
        Wangge.SetActive(levelSettings[2] == "true");
        //设置屏幕旋转
        Screen.orientation = ScreenOrientation.PortraitUpsideDown;
        // Later code reads themes[0], so an empty array gets one default capsule.
        if(themes.Length == 0) 
		{
            themes = new ThemeCapsule[] { new ThemeCapsule() };
        }
        //当没有主题时关闭主题标志
        if (themes.Length <= 1 && themes[0].ThemeID == 0)
        {
            // A lone default theme is replaced by a fresh capsule with Tile -1. SetTheme only
            // compares against rows of 0 or more, so this entry never matches a click and never
            // gets an indicator.
            themes = new ThemeCapsule[1];
            themes[0] = new ThemeCapsule();
            themes[0].Tile = -1;
        }
        else if(themes.Length <= 1)
        {
            // A lone non-default theme keeps its data but also moves to Tile -1, out of reach of
            // row matching.
            themes[0].Tile = -1;
        }
        //获取主相机 并 初始化nodes字段 初始化dataCapsule
        mainCamera = Camera.main;

        // Skipped when SetData has already built the grid, because SetData calls Initialize, which
        // allocates nodes.
        if (nodes == null)
        {
            nodes = new Editor1.Object[5, 8192];
            levelData = new dataCapsule[5, 8192];

            for (int i = 0; i < nodes.GetLength(0); i++)
            {
                for (int j = 0; j < nodes.GetLength(1); j++)
                {
                    nodes[i, j] = new Editor1.Object();
                    levelData[i, j] = new dataCapsule();
                }
            }
        }
		
		// startPos is stored two below the row, so this adds 2 back. For example, a stored 8
		// restores the indicator at row 10.
		if (MainValues.startPos > 0)
		{
			SetLevelStartPos(Mathf.RoundToInt(MainValues.startPos) + 2);
		}
        Debug.Log(MainValues.levelPath);
        // Import runs once per request, and levelType is reset so that reloading the scene does
        // not import again.
        if (MainValues.levelType == 1)
        {
            Import();
            MainValues.levelType = 0;
        }
    }
	#endregion

	#region Private Methods
	/// <summary>
	/// Controls player's interactability
	/// </summary>
	/// <param name="value"></param>
	public void Interactable(bool value)
	{
		cantInteract = !value;
	}

	/// <summary>
	/// Saves the Level to the designated path
	/// </summary>
	public void SaveLevel(int load)
	{
		// The length is one past the last row with a nonzero ground ID, and it defaults to 20 when
		// there is none. Ground at row 57 in any lane gives 58. Enemy IDs do not count toward it.
		int length = 20;
		for(int i = 0; i < 8192; i++)
		{
			for(int l = 0; l < 5; l++)
			{
				if(levelData[l,i].ID != 0)
				{
					length = i + 1;
				}
			}
		}
		// Fills settings 5–7 before SetHeader so that the header carries the current length and
		// counters.
		levelSettings[5] = "" + length;
		levelSettings[6] = "" + gems;
		levelSettings[7] = "" + crowns;

		ld.SetHeader(levelSettings);
        // Load code 3 sets the preview flag. Codes 1 and 3 pass true to CompileData, and code 2
        // returns to scene 0 after compiling.
        MainValues.preview = load == 3;
        ld.CompileData(levelData, themes, filters, length, load == 1 || load == 3);

        if (load == 2)
            SceneManager.LoadScene(0);
    }

    public void SetStartPos(string value)
    {
        // float.Parse throws on text that is not a number, and it reads the text using the current
        // culture's number format.
        MainValues.startPos = float.Parse(value);
    }

	/// <summary>
	/// Initialize the editor
	/// </summary>
	void Initialize()
    {
        //Create Nodes Object pool
        nodes = new Editor1.Object[5, 8192];

        // Recreates empty cell records. This must happen before LoadLevel, because SetTile writes
        // its instances into nodes.
        for (int i = 0; i < nodes.GetLength(0); i++)
        {
            for (int j = 0; j < nodes.GetLength(1); j++)
            {
                nodes[i, j] = new Editor1.Object();
            }
        }

        //Load everything
        LoadLevel();
        // Runs after LoadLevel, because SetTile with type 4 would call SetTheme, and that adds
        // themes.
        LoadThemes();
        LoadFilters();
    }

    public void SetData(dataCapsule[,] a, string[] settings) {
        // Always allocates the full 5×8192 grid, whatever size the incoming array is.
        levelData = new dataCapsule[5,8192];
        for (int i = 0; i < 8192; i++) {
            for (int j = 0; j < 5; j++) {
                // Copies rows up to a.GetLength(1) - 2. With 100 incoming rows, rows 0–98 are
                // copied and every later row is a fresh empty capsule.
                if (i < a.GetLength(1) - 1) {
                    levelData[j,i] = a[j,i];
                }
                else {
                    levelData[j,i] = new dataCapsule();
                }
            }
        }
        // levelSettings is replaced before SetSettings is called, and before Initialize rebuilds
        // the scene from the new data.
        levelSettings = settings;
        this.settings.SetSettings();
        Initialize();
    }

    /// <summary>
    /// Loads the current level
    /// </summary>
    void LoadLevel()
    {
        // Rebuilds visuals only. SetTile runs with writecontent false here, so levelData is left
        // as it is, and empty IDs return at once.
        for (int i = 0; i < levelData.GetLength(1) - 1; i++)
        {
            for (int j = 0; j < levelData.GetLength(0); j++)
            {
                SetTile(levelData[j, i].ID, levelData[j, i].Args, j, i, 1);
                // The same enemyID is tried against the enemy list and then the item list, so it
                // is placed whichever list holds it. Each placement also counts toward the crown
                // and gem caps.
                SetTile(levelData[j, i].enemyID, levelData[j, i].enemyArgs, j, i, 2);
                SetTile(levelData[j, i].enemyID, levelData[j, i].enemyArgs, j, i, 3);
            }
        }
    }

    /// <summary>
    /// Loads previous/saved themes
    /// </summary>
    void LoadThemes()
    {
        for (int i = 1; i < themes.Length; i++)//从1开始，可能因为0theme是自动创建的
        {
            // Indicators sit in the middle lane (x 2) at the theme's row, just above the ground
            // plane.
            themes[i].indicator = Instantiate(themeIndicator, new Vector3(2, 0.05f, themes[i].Tile), Quaternion.Euler(90,0,0), transform);
        }
    }

    /// <summary>
    /// Loads previous/saved theme
    /// </summary>
    void LoadFilters()
    {
        for (int i = 0; i < filters.Length; i++)
        {
            filters[i].indicator = Instantiate(filterIndicator, new Vector3(2, 0.05f, filters[i].Tile), Quaternion.Euler(90, 0, 0), transform);
        }
    }

    /// <summary>
    /// Sets the tile on the position when loading a level
    /// </summary>
    /// <param name="id">ID of the Level Object</param>
    /// <param name="args">Level Object Arguments</param>
    /// <param name="x">Position x</param>
    /// <param name="y">Position y</param>
    /// <param name="editorType">Object Type (1 = Placement, 2 = Enemy, 3 = Item, 4 = Theme)</param>
	/// <param name="writecontent">True the tile ID and Args will be stored in the data to be compiled.</param>
	void SetTile(int id, string args, int x, int y, byte editorType, bool writecontent = false)
    {
        // A zero ID means an empty slot, so nothing is built and levelData is left unchanged.
        if (id == 0)
            return;
		// Starts as the enemy list, so any editorType other than 1–4 searches enemies and places
		// nothing.
		EditorSelectionMenu.ButtonCapsule.Capsules[] capsules = slots.enemyOptions.capsules;
        switch (editorType) {
            case 1:
                capsules = slots.groundOptions.capsules;
                break;
            case 2:
                capsules = slots.enemyOptions.capsules;
                break;
            case 3:
                capsules = slots.itemOptions.capsules;
                break;
            // For type 4 only the row matters, and the ID and lane are ignored.
            case 4:
                SetTheme(y);
                return;
        }

		// Scans every capsule group for the first selection with a matching ID. If no selection
		// matches, nothing is placed.
		for (int i = 0; i < capsules.Length; i++)
		{
			for (int j = 0; j < capsules[i].selections.Length; j++)
			{
				if (capsules[i].selections[j].ID == id && capsules[i].selections[j] != null)
				{
                    //即在editor中"蓝色方块"变成实际显示的模型
					switch (editorType)
					{
						case 1:
                            {
                                nodes[x, y].placement = Instantiate(capsules[i].selections[j].visual, new Vector3(x, 0, y),
                                    Quaternion.Euler(capsules[i].selections[j].visual.eulerAngles), transform);

                                if (writecontent)
                                {
                                    levelData[x, y].ID = id;
                                    levelData[x, y].Args = args;
                                }
                                break;
                            }
						case 2:
						case 3:
							{
                                //Wudi bean check
                                if (id == 102)
								{
                                    // A fourth crown is refused: its enemyID is cleared in the
                                    // data and no object is created.
                                    if (crowns < 3)
                                    {
                                        crowns++;
                                    }
                                    else
                                    {
                                        levelData[x,y].enemyID = 0;
                                        return;
                                    }
                                }

								if(id == 100 || id == 123)
								{
									// Ids 100 and 123 share one counter. Past 30, the placement is
									// dropped the same way as crowns.
									if (gems < 30)
									{
										gems++;
									}
									else
									{
										levelData[x, y].enemyID = 0;
										return;
									}
								}
                                
                                // Enemies and items get their selection's position offset and
                                // extra rotation on top of the visual's own rotation, then its
                                // scale override.
                                nodes[x, y].item = Instantiate(capsules[i].selections[j].visual, new Vector3(x, 0, y) + capsules[i].selections[j].mod.positionOffset,
                                    Quaternion.Euler(capsules[i].selections[j].mod.rotationModifier + capsules[i].selections[j].visual.eulerAngles), transform);
                                nodes[x, y].item.localScale = capsules[i].selections[j].mod.scaleModifier;
                                // Records 1 for an enemy and 2 for an item. The erase branches use
                                // this to decide what may be removed and which counters drop.
                                nodes[x, y].interactionType = editorType-1;

                                // Clicks and imports pass true, so the placement is saved.
                                // LoadLevel passes false because the data already holds it.
                                if (writecontent)
                                {
                                    levelData[x, y].enemyID = id;
                                    levelData[x, y].enemyArgs = args;
                                }

								break;
							}
					}
					// Stops after the first matching selection, so a duplicate ID later in the
					// lists is never used.
					return;
				}
			}
		}
	}

	/// <summary>
	/// Sets the Placement Index to a new location
	/// </summary>
	/// <param name="type"></param>
	public void Select(int type)
	{
		// type 0–3 maps to canBuild 3–6: item, theme, start row, filter. It also forces place
		// mode.
		placementIndex = 1;
		canBuild = (byte)(type + 3);
	}

    /// <summary>
    /// Changes state of Portals
    /// </summary>
    public void UsePortal()
    {
        // Any value other than "true" flips to "true". Each toggle updates its check mark from the
        // same string test.
        if (levelSettings[8] == "true") {
            levelSettings[8] = "false";
        }
        else {
            levelSettings[8] = "true";
        }
        Debug.Log("Portal Setting is now: " + levelSettings[8]);
        checkMark.SetActive(levelSettings[8] == "true");
    }

    /// <summary>
    /// Changes state of Wudi
    /// </summary>
    public void UseWudi()
    {
        if (levelSettings[9] == "true") {
            levelSettings[9] = "false";
        }
        else {
            levelSettings[9] = "true";
        }
        Debug.Log("WuDi is now: " + levelSettings[9]);
        checkMark2.SetActive(levelSettings[9] == "true");
    }

    /// <summary>
    /// Changes state of Shadows
    /// </summary>
    public void UseShadow()
    {
        if (levelSettings[0] == "true") {
            levelSettings[0] = "false";
        }
        else {
            levelSettings[0] = "true";
        }
        Debug.Log("Shodow is open: " + levelSettings[0]);
        checkMark4.SetActive(levelSettings[0] =="true");
    }

    /// <summary>
    /// Changes state of levelStartSpecialAction(bWangGe)
    /// </summary>
    public void UseWangge()
    {
        if (levelSettings[2] == "true") {
            levelSettings[2] = "false";
        }
        else {

            levelSettings[2] = "true";
        }
        Debug.Log("WangGe is opened: " + levelSettings[2]);
        checkMark3.SetActive(levelSettings[2] == "true");
        // The Wangge object and check mark 3 follow the same setting, matching how Start sets
        // them.
        Wangge.SetActive(levelSettings[2] == "true");
    }

    /// <summary>
    /// Adds a theme the a new location if none
    /// </summary>
    /// <param name="y"></param>
    void SetTheme(int y)
    {
		//check whether theme is NEGATIVE NUMBER
		if (y < 0)
			return;

		//check whether theme is inside
		for (int i = 0; i < themes.Length; i++)
        {
            if (themes[i].Tile == y)//当有重复的air意味着这是修改theme
            {
                cantInteract = true;
                themeEditor.EditTheme(y);
                return;//不会添加theme
            }
        }

        //否则自动添加air
        {
            ThemeCapsule newTheme = new ThemeCapsule();
            newTheme.Tile = y;
            newTheme.indicator = Instantiate(themeIndicator, new Vector3(2, 0.05f, y), Quaternion.Euler(90, 0, 0), transform);
            themes = AddTheme(themes, newTheme);
            // Editing starts at once for a new row too. Input stays blocked until
            // Interactable(true) is called.
            cantInteract = true;
            themeEditor.EditTheme(y);
        }
    }

    /// <summary>
    /// Adds a filter the a new location if none
    /// </summary>
    /// <param name="y"></param>
    void SetFilter(int y)
    {
        //check whether filter is below 0
        if (y < 0)
            return;

        //check whether filter is inside
        foreach (FilterCapsule filter in filters)
        {
            if (filter.Tile == y)
            {
                cantInteract = true;
                filterEditor.EditFilter(y);
                return;
            }
        }

        {
            FilterCapsule newFilter = new FilterCapsule();
            newFilter.Tile = y;
            // Filter indicators sit at 0.075, above the 0.05 used for theme and start indicators,
            // so they stay visible on a shared row.
            newFilter.indicator = Instantiate(filterIndicator, new Vector3(2, 0.075f, y), Quaternion.Euler(90, 0, 0), transform);
            filters = Methods.Append(filters, newFilter);
            cantInteract = true;
            filterEditor.EditFilter(y);
        }
    }

    void SetLevelStartPos(int y)
    {
		// Rows 0–2 are refused, so the stored startPos is always at least 1.
		if (y < 3)
			return;

		if(startPosView != null)
		{
			// Clicking the row that already holds the start marker removes it and resets startPos
			// to 0.
			if(y - 2 == MainValues.startPos)
			{
				Destroy(startPosView);
				MainValues.startPos = 0;
                return;
			}
			else
				startPosView.transform.position = new Vector3(2, 0.05f, y);
		}
        else
            startPosView = Instantiate(startPosIndicator, new Vector3(2, 0.05f, y), Quaternion.Euler(90, 0, 0), transform);
        
		// Stores the row minus two. Start adds the two back when it restores the marker.
		MainValues.startPos =  y - 2;
    }

    void Update()
    {
        // Modes 1–4 repeat every frame while the button is down, so they paint along a drag. Modes
        // 5 and 6 act once per press.
        if (Input.GetMouseButton(0) && !cantInteract && canBuild < 5)
        {
            SetTile();
        }
        else if(Input.GetMouseButtonDown(0) && !cantInteract && canBuild >= 5)
        {
            SetTile();
        }
    }

    void SetTile()
    {
        // Mode 0 means nothing is selected, so clicks do nothing.
        if (canBuild == 0)
            return;
        //find the tile that's being interacted with (mwehehehehe)
        Vector3 worldPos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

        int x;
        int y;
        // The world x selects the lane and the world z selects the row, both rounded. A hit at
        // (2.4, _, 17.6) maps to lane 2, row 18.
        x = Mathf.RoundToInt(worldPos.x);
        y = Mathf.RoundToInt(worldPos.z);
        // Clicks outside lanes 0–4 or rows 0–8191 are ignored.
        if (x < 0 || x > 4 || y < 0 || y > nodes.GetLength(1) - 1)
            return;
        
        //They place what they can and must
        if (placementIndex > 0)
        {
            // Ground goes only on an empty cell. Enemies and items need ground there and no object
            // already on top.
            if (nodes[x, y].placement == null && canBuild == 1)
            {
                SetTile(placementIndex, placementArgs, x, y, 1, true);
            }
            if (nodes[x, y].item == null && canBuild == 2 && nodes[x, y].placement != null)
            {
                SetTile(placementIndex, placementArgs, x, y, 2, true);
            }
            if (nodes[x, y].item == null && canBuild == 3 && nodes[x, y].placement != null)
            {
                SetTile(placementIndex, placementArgs, x, y, 3, true);
            }
            // These modes use only the row, so a click in any lane acts on the whole row.
            if (canBuild == 4)
                SetTheme(y);
            else if (canBuild == 5)
                SetLevelStartPos(y);
            else if (canBuild == 6)
                SetFilter(y);

            // Starts a one-second watch for a second click when the cell has ground. A click on a
            // different cell restarts it, and a click on the same cell starts it again once the
            // previous watch has ended.
            if (nodes[x, y].placement != null
				&& (CustomCheckX != x || CustomCheckY != y || customCheck == null))
            {
                if (customCheck != null)
                {
                    StopCoroutine(customCheck);
                }
                customCheck = 
                    StartCoroutine(CheckCustomEnemy(x, y, levelData[x, y]));
				CustomCheckX = x;
				CustomCheckY = y;
			}
        }
        else
        {
            //removing tiles
            if (canBuild == 1)
            {

                // Ground with an object on it is kept. Erasing only zeroes the ID, and Unity's
                // null check treats the destroyed transform as null, so the cell can be built
                // again.
                if (nodes[x, y].placement != null && nodes[x, y].item == null)
                {
                    levelData[x, y].ID = 0;
                    Destroy(nodes[x, y].placement.gameObject);
                }
            }
            else if (canBuild == 2)
            {
                // In enemy mode, enemies (type 1) are removed without touching counters. The next
                // block removes items and lowers their counters.
                if (nodes[x, y].item != null && nodes[x, y].placement != null && nodes[x, y].interactionType == 1)
                {
                    levelData[x, y].enemyID = 0;
                    Destroy(nodes[x, y].item.gameObject);
                }

                // Ids 100/123 and 102 lower the counters that SetTile raised, which frees room
                // under the caps.
                if (nodes[x, y].item != null && nodes[x, y].placement != null && nodes[x, y].interactionType == 2)
				{
					if (levelData[x, y].enemyID == 100 || levelData[x, y].enemyID == 123)
					{
						gems--;
					}
					if (levelData[x, y].enemyID == 102)
					{
						crowns--;
					}
					if (levelData[x, y].enemyID == 122)
					{
						boxes--;
					}
					levelData[x, y].enemyID = 0;
                    Destroy(nodes[x, y].item.gameObject);
                }
            }
            else if (canBuild == 3)
            {
                // Item mode removes only items, with the same counter updates as the enemy-mode
                // item branch.
                if (nodes[x, y].item != null && nodes[x, y].placement != null && nodes[x, y].interactionType == 2)
                {
					if (levelData[x, y].enemyID == 100 || levelData[x, y].enemyID == 123)
					{
						gems--;
					}
					if (levelData[x, y].enemyID == 102)
					{
						crowns--;
					}
					if (levelData[x, y].enemyID == 122)
					{
						boxes--;
					}
					levelData[x, y].enemyID = 0;
                    Destroy(nodes[x, y].item.gameObject);
                }
            }
        }

    }

	/// <summary>
	/// Treats a second press on the same cell within about one second as a request to edit that
	/// object's custom arguments through objManager.
	/// </summary>
	IEnumerator CheckCustomEnemy(int mouseXI, int mouseYI, dataCapsule data)
	{
		float countdown = 1;
		// Waits one frame first, because GetMouseButtonDown is still true in the frame of the
		// click that started this watch.
		yield return null;
		while (countdown > 0)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// convert mouse position on camera to world position.
				Vector3 worldPos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane));

				int x;
				int y;
				x = Mathf.RoundToInt(worldPos.x);
				y = Mathf.RoundToInt(worldPos.z);

				// A press on another cell ends the watch without opening anything.
				if (x != mouseXI || y != mouseYI)
				{
					customCheck = null;
					yield break;
				}

				// A cell with no enemy ends the watch unless its ground ID is 68. In that case the
				// loop simply keeps counting down.
				if (data.enemyID == 0 && data.ID != 68)
				{
					customCheck = null;
					yield break;
				}
                else if (data.enemyID != 0)
                {
                    cantInteract = true;
                    // Maps enemy IDs to editor kinds 0–5, and 238 shares kind 1 with 65. Kinds 0
                    // and 1 also receive the cell's item transform.
                    switch (data.enemyID)
                    {
                        case 64:
                            objManager.EditObjData(0, this, data.enemyArgs, mouseXI, mouseYI, nodes[x, y].item);
                            break;
                        case 65:
                            objManager.EditObjData(1, this, data.enemyArgs, mouseXI, mouseYI, nodes[x, y].item);
                            break;
                        case 66:
                            objManager.EditObjData(2, this, data.enemyArgs, mouseXI, mouseYI);
                            break;
                        case 67:
                            objManager.EditObjData(3, this, data.enemyArgs, mouseXI, mouseYI);
                            break;
                        case 224:
                            objManager.EditObjData(4, this, data.enemyArgs, mouseXI, mouseYI);
                            break;
                        case 242:
                            objManager.EditObjData(5, this, data.enemyArgs, mouseXI, mouseYI);
                            break;
                        case 238:
                            objManager.EditObjData(1, this, data.enemyArgs, mouseXI, mouseYI, nodes[x, y].item);
                            break;
                        // Enemies without a custom editor give input back and end the watch.
                        default:
                            cantInteract = false;
                            customCheck = null;
                            yield break;
                    }
                }
                
			}
			// Frame-time countdown, so the window lasts about one second whatever the frame rate.
			countdown -= Time.deltaTime;
			yield return null;
		}

		customCheck = null;
	}
    #endregion

    #region Unsafe API

    /// <summary>
    /// Copies every theme except the first one on row y, shifting later entries down. For tiles
    /// [-1, 10, 20] and y 10, kept becomes [-1, 20]. If nothing matches by the last entry, the last
    /// theme is dropped instead, and its indicator is destroyed. The array needs at least one
    /// entry, since kept is one shorter.
    /// </summary>
    public void ClearThemeInteraction(int y) {
        int removed = 0;
        ThemeCapsule[] kept = new ThemeCapsule[themes.Length - 1];
        for (int i = 0; i < themes.Length; i++) {
            // This is reached at the last index only when nothing matched. That entry is not
            // copied, so kept still fills its shorter length.
            if (i == themes.Length - 1 && removed == 0) {
                Destroy(themes[i].indicator.gameObject);
                break;
            }
                
            kept[i - removed] = themes[i].Copy();
            if (themes[i].Tile == y) {
                removed = 1;
                Destroy(themes[i].indicator.gameObject);
            }
        }

        // Copies the entries again so that the field holds fresh capsules rather than the ones in
        // kept.
        themes = new ThemeCapsule[kept.Length];
        for (int i = 0; i < themes.Length; i++)
            themes[i] = kept[i].Copy();
    }

    /// <summary>
    /// Same removal rules as ClearThemeInteraction, applied to filters and their indicators.
    /// </summary>
    public void ClearFilterInteraction(int y) //跟上代码基本一致
    {
        int removed = 0;
        FilterCapsule[] kept = new FilterCapsule[filters.Length - 1];
        for (int i = 0; i < filters.Length; i++)
        {
            if (i == filters.Length - 1 && removed == 0)
            {
                Destroy(filters[i].indicator.gameObject);
                break;
            }

            kept[i - removed] = filters[i].Copy();
            if (filters[i].Tile == y)
            {
                removed = 1;
                Destroy(filters[i].indicator.gameObject);
            }
        }

        filters = new FilterCapsule[kept.Length];
        for (int i = 0; i < filters.Length; i++)
            filters[i] = kept[i].Copy();
    }
    
    /// <summary>
    /// Returns a new array one longer, holding the same references with newTheme added at the end.
    /// The input array is not changed.
    /// </summary>
    public static ThemeCapsule[] AddTheme(ThemeCapsule[] themes, ThemeCapsule newTheme)
    {
        ThemeCapsule[] themeArray = new ThemeCapsule[themes.Length + 1];

        for (int i = 0; i < themes.Length; i++)
        {
            themeArray[i] = themes[i];
        }

        themeArray[themes.Length] = newTheme;

        return themeArray;
    }

    #endregion

    #region Import
    /// <summary>
    /// x here is the import row and y the lane, so they are passed to SetTile swapped. Each
    /// matching rule places ground and optionally an enemy (type 2) or item (type 3), all saved to
    /// levelData.
    /// </summary>
    private void LoadTile(int x, int y, int id)
    {
        // The checks are independent ifs, so an ID runs every rule it matches. For example, 61
        // places ground 12 and then enemy 105 in the same cell.
        if (id == 1) { SetTile(1, "", y, x, 1, true); }
        if (id == 2) { SetTile(3, "", y, x, 1, true); }
        if (id == 6) { SetTile(2, "", y, x, 1, true); }
        if (id == 3) { SetTile(9, "", y, x, 1, true); }
        if (id == 4) { SetTile(10, "", y, x, 1, true); }
        if (id == 5) { SetTile(11, "", y, x, 1, true); }
        if (id == 7) { SetTile(11, "", y, x, 1, true); }
        if (id == 8) { SetTile(11, "", y, x, 1, true); }
        if (id == 21) { SetTile(1, "", y, x, 1, true); SetTile(1, "", y, x, 2, true); }
        if (id == 23) { SetTile(2, "", y, x, 1, true); SetTile(1, "", y, x, 2, true); }
        if (id == 61) { SetTile(12, "", y, x, 1, true); SetTile(105, "", y, x, 2, true); }
        if (id == 62) { SetTile(12, "", y, x, 1, true); SetTile(107, "", y, x, 2, true); }
        if (id == 63) { SetTile(12, "", y, x, 1, true); SetTile(104, "", y, x, 2, true); }
        if (id == 64) { SetTile(12, "", y, x, 1, true); SetTile(106, "", y, x, 2, true); }
        if (id == 65) { SetTile(15, "", y, x, 1, true); SetTile(109, "", y, x, 2, true); }
        if (id == 66) { SetTile(15, "", y, x, 1, true); SetTile(111, "", y, x, 2, true); }
        if (id == 67) { SetTile(15, "", y, x, 1, true); SetTile(108, "", y, x, 2, true); }
        if (id == 68) { SetTile(15, "", y, x, 1, true); SetTile(110, "", y, x, 2, true); }
        if (id == 241) { SetTile(1, "", y, x, 1, true); SetTile(167, "", y, x, 2, true);}
        if (id == 244) { SetTile(1, "", y, x, 1, true); SetTile(168, "", y, x, 2, true);}
        if (id == 245) { SetTile(1, "", y, x, 1, true); SetTile(169, "", y, x, 2, true);}
        if (id == 51) { SetTile(1, "", y, x, 1, true); SetTile(35, "", y, x, 2, true);}
        if (id == 86) { SetTile(1, "", y, x, 1, true); SetTile(100, "", y, x, 3, true);}
        if (id == 53) { SetTile(1, "", y, x, 1, true); SetTile(36, "", y, x, 2, true);}
        if (id == 9) { SetTile(1, "", y, x, 1, true); SetTile(2, "", y, x, 2, true); }
        if (id == 117) { SetTile(30, "", y, x, 1, true); }
        if (id == 165) { SetTile(1, "", y, x, 1, true); SetTile(8, "", y, x, 2, true);}
        if (id == 243) { SetTile(2, "", y, x, 1, true); SetTile(171, "", y, x, 2, true);}
        if (id == 242) { SetTile(2, "", y, x, 1, true); SetTile(170, "", y, x, 2, true);}
        if (id == 135) { SetTile(1, "", y, x, 1, true); SetTile(49, "", y, x, 2, true);}
        if (id == 139) { SetTile(1, "", y, x, 1, true); SetTile(41, "", y, x, 2, true);}
        if (id == 140) { SetTile(1, "", y, x, 1, true); SetTile(152, "", y, x, 2, true);}
        if (id == 137) { SetTile(1, "", y, x, 1, true); SetTile(50, "", y, x, 2, true);}
        if (id == 138) { SetTile(1, "", y, x, 1, true); SetTile(51, "", y, x, 2, true);}
        if (id == 157) { SetTile(1, "", y, x, 1, true); SetTile(43, "", y, x, 2, true);}
        if (id == 158) { SetTile(1, "", y, x, 1, true); SetTile(45, "", y, x, 2, true);}
        if (id == 43) { SetTile(11, "", y, x, 1, true); SetTile(16, "", y, x, 2, true); }
        if (id == 44) { SetTile(11, "", y, x, 1, true); SetTile(15, "", y, x, 2, true); }
        if (id == 119) { SetTile(1, "", y, x, 1, true); SetTile(40, "", y, x, 2, true);}
        if (id == 136) { SetTile(1, "", y, x, 1, true); SetTile(46, "", y, x, 2, true);}
        if (id == 46) { SetTile(2, "", y, x, 1, true); SetTile(18, "", y, x, 2, true); }
        if (id == 11) { SetTile(2, "", y, x, 1, true); SetTile(2, "", y, x, 2, true); }
        if (id == 25) { SetTile(5, "", y, x, 1, true); SetTile(1, "", y, x, 2, true); }
        if (id == 26) { SetTile(6, "", y, x, 1, true); SetTile(1, "", y, x, 2, true); }
        if (id == 27) { SetTile(5, "", y, x, 1, true); }
        if (id == 28) { SetTile(6, "", y, x, 1, true); }
        if (id == 153) { SetTile(28, "", y, x, 1, true); }
        if (id == 282) { SetTile(33, "", y, x, 1, true); }
        if (id == 283) { SetTile(34, "", y, x, 1, true); }
        if (id == 284) { SetTile(35, "", y, x, 1, true); }
        if (id == 285) { SetTile(36, "", y, x, 1, true); }
        if (id == 286) { SetTile(37, "", y, x, 1, true); }
        if (id == 504) { SetTile(54, "", y, x, 1, true); }
        if (id == 505) { SetTile(55, "", y, x, 1, true); }
        if (id == 791) { SetTile(42, "", y, x, 1, true); }
        if (id == 792) { SetTile(43, "", y, x, 1, true); }
        if (id == 793) { SetTile(44, "", y, x, 1, true); }
        if (id == 794) { SetTile(45, "", y, x, 1, true); }
        if (id == 795) { SetTile(56, "", y, x, 1, true); }
        if (id == 796) { SetTile(1, "", y, x, 1, true); SetTile(197, "", y, x, 2, true); }
        if (id == 797) { SetTile(1, "", y, x, 1, true); SetTile(200, "", y, x, 2, true); }
        if (id == 798) { SetTile(1, "", y, x, 1, true); SetTile(201, "", y, x, 2, true); }
        if (id == 799) { SetTile(1, "", y, x, 1, true); SetTile(190, "", y, x, 2, true); }
        if (id == 800) { SetTile(1, "", y, x, 1, true); SetTile(191, "", y, x, 2, true); }
        if (id == 801) { SetTile(1, "", y, x, 1, true); SetTile(195, "", y, x, 2, true); }
        if (id == 802) { SetTile(1, "", y, x, 1, true); SetTile(198, "", y, x, 2, true); }
        if (id == 803) { SetTile(1, "", y, x, 1, true); SetTile(192, "", y, x, 2, true); }
        if (id == 804) { SetTile(1, "", y, x, 1, true); SetTile(193, "", y, x, 2, true); }
        if (id == 805) { SetTile(1, "", y, x, 1, true); SetTile(194, "", y, x, 2, true); }
        if (id == 806) { SetTile(1, "", y, x, 1, true); SetTile(199, "", y, x, 2, true); }
        if (id == 807) { SetTile(1, "", y, x, 1, true); SetTile(196, "", y, x, 2, true); }
        // Extra mappings come from ld.fanmadeImporter.tileIdMap. The collect flag chooses the item
        // list over the enemy list for the second placement.
        foreach (FanmadeImporter.TileIDSet tile in ld.fanmadeImporter.tileIdMap)
        {
            if (id == tile.id)
            {
                if (!tile.collect)
                {
                    SetTile(tile.ground, "", y, x, 1, true);
                    SetTile(tile.enemy, "", y, x, 2, true);
                }
                else
                {
                    SetTile(tile.ground, "", y, x, 1, true);
                    SetTile(tile.enemy, "", y, x, 3, true);
                }
            }
        }
    }
    #endregion

    #region ImportAPI
    /// <summary>
    /// Reads comma-separated IDs that follow the word "data" in the fanmade file. It fills rows
    /// from the top down, five lanes per row.
    /// </summary>
    private void Import()
    {
        Debug.Log("Importing");
        // Newlines are removed and then these substring replacements run in order over the whole
        // text before any parsing.
        string s = File.ReadAllText(MainValues.fanmadePath).Replace("\n", "").Replace("181", "0").Replace("182", "1").Replace("183", "6").Replace("184", "2").Replace("185", "0").Replace("186", "1").Replace("187", "6").Replace("188", "2").Replace("269", "0").Replace("222", "0");
        // Skips "data" and the one character after it, then splits the rest on commas. A value
        // that is not a number makes Convert.ToInt32 throw.
        string[] parts = s.Substring(s.IndexOf("data") + 5, s.Length - s.IndexOf("data") - 5).Split(',');
        // The first row index is the row count. With 15 values, x starts at 3, and values 1–5 go
        // to row 3, then rows 2 and 1. Earlier values in the file therefore land on higher rows.
        int x = parts.Length / 5;
        int y = 0;
        int[,] map = new int[8192, 5];
        foreach(string part in parts)
        {
            int id = System.Convert.ToInt32(part);
            // y counts lanes 0–4 and x counts rows, so map is indexed [row, lane], the reverse of
            // levelData.
            map[x, y] = id;
            LoadTile(x,y,id);
            y += 1;
            if (y == 5)
            {
                x -= 1;
                y = 0;
            }
        }
    }

    #endregion

    #region Subclasses and structs

    /// <summary>
    /// Scene state for one grid cell: the instantiated ground (placement) and the enemy or item on
    /// top of it (item).
    /// </summary>
    [System.Serializable]
    public class Object
    {
        public Transform item;
        public Transform placement;
        public string[] arguments;
        public string[] argumentsP;
        /// <summary>
        /// -1 until an object is placed. SetTile then stores 1 for an enemy or 2 for an item.
        /// </summary>
        public int interactionType = -1;
        public int interactionTypeP = -1;
    }

    #endregion
}
