using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LevelDecompiler : MonoBehaviour
{
	/// <summary>
	/// Written as the first eight bytes of every saved file; LoadLevel compares only the first
	/// seven against GlobalValues.MainValues.levelIdentifier and skips the eighth.
	/// </summary>
	private static byte[] levelAddress = new byte[]
	{
		108,
		6,
		5,
		76,
		53,
		95,
		127,
		1
	};

	public bool editor;

	public TileGenerator tg;

	public TriggerEvents te;

	public Editor1 core1;

	public ProgressTracking levelTracker;

	public GameStats gs;

	public GameEvents ge;

	public AudioSource musicPlayer;

	public UIController ui;

	public GameObject portal;

	public GameObject shadow;

	public bool decriptedLoad;

	public string arbitraryPath = "c:";

	/// <summary>
	/// Tile IDs that mark their own lane in the ground collision map with 1.
	/// </summary>
	public int[] ids;

	public string musicPath;

	private byte[] music = new byte[4];

	private byte[] res = new byte[4];

	/// <summary>
	/// Indexed by an enemy object's collisionID minus one, not by the ID field.
	/// </summary>
	public CollisionSetup[] collisionBlock;

	/// <summary>
	/// Matched against tile IDs through the ID field; a setup with ground false writes into the
	/// enemy map instead of the ground map.
	/// </summary>
	public CollisionSetup[] groundedCollisionBlock;

	public CollisionSetup[] collisionBackup;

	public string levelHeader = "RSR380-1b;null;<color=#00FF00>Editor Tester</color>;null;7;36;0;0;false;false;false;";

	public string levelEvents;

	public string levelData;

	public string resData;

	public GameObject checkmark;

	public FanmadeImporter fanmadeImporter;

	/// <summary>
	/// Only RandomJumping reads this grid, as [lane, row].
	/// </summary>
	public dataCapsule[,] levelMemory;

	public CustomSystem customSet = new CustomSystem();

	public EditorThemeSettings ETS;

	[Serializable]
	public class CollisionSetup
	{
		public int ID;

		public CollisionBlock[] block;

		public bool ground;
	}

	[Serializable]
	public class CollisionBlock
	{
		public int x;

		public int z;

		public int yLayer;

		public byte collisionType = 1;
	}

	/// <summary>
	/// Chooses the load path from GlobalValues.MainValues.levelPath. In the editor, "new" and
	/// "new_fanmade" only reserve a fresh file path and load nothing, "null" opens a file dialog,
	/// and any other value is decoded. Outside the editor, decoding runs unless the path is "null"
	/// and decriptedLoad is off.
	/// </summary>
	private void Start()
	{
		if (editor)
		{
			GlobalValues.MainValues.editor = true;
			if (GlobalValues.MainValues.levelPath == "new")
			{
				GlobalValues.MainValues.levelPath = GlobalValues.Methods.NextAvaliableFile();
				return;
			}
			if (GlobalValues.MainValues.levelPath == "new_fanmade")
			{
				GlobalValues.MainValues.levelPath = GlobalValues.Methods.NextAvaliableFile();
				return;
			}
			if (GlobalValues.MainValues.levelPath == "null")
			{
				StartCoroutine(BrowseFile());
				return;
			}
			if (GlobalValues.MainValues.levelPath != "new")
			{
				DecompileData();
				return;
			}
		}
		else if (GlobalValues.MainValues.levelPath != "null" || decriptedLoad)
		{
			DecompileData();
		}
	}

	/// <summary>
	/// Values other than 0, 1 and 2 leave the browser's current filters unchanged.
	/// </summary>
	private void SetFilter(byte type)
	{
		if (type == 0)
		{
			FileBrowser.SetFilters(displayAll: false, new FileBrowser.Filter("Level", ".rsr"));
		}
		if (type == 1)
		{
			FileBrowser.SetFilters(displayAll: false, new FileBrowser.Filter("music", ".mp3"));
		}
		if (type == 2)
		{
			FileBrowser.SetFilters(displayAll: false, new FileBrowser.Filter("texture", ".png"));
		}
	}

	/// <summary>
	/// Expects a folder holding Header.txt, Events.txt, Data.txt and Res.txt; music is not read
	/// here, so it keeps its current bytes.
	/// </summary>
	private void ArbitraryLoad(string path)
	{
		levelHeader = File.ReadAllText(path + "/Header.txt");
		levelEvents = File.ReadAllText(path + "/Events.txt");
		levelData = File.ReadAllText(path + "/Data.txt");
		resData = File.ReadAllText(path + "/Res.txt");
	}

	private IEnumerator BrowseFile()
	{
		SetFilter(0);
		// Suspends the coroutine until the dialog closes; a cancelled dialog leaves levelPath as
		// "null" and nothing is decoded.
		yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, "Load Rolling Sky Remake Level", "Load");
		if (FileBrowser.Success)
		{
			GlobalValues.MainValues.levelPath = FileBrowser.Result[0];
			DecompileData();
		}
	}

	private void DecompileData()
	{
		// A cloned culture with "." as decimal separator lets level numbers parse the same way on
		// every system locale.
		CultureInfo cultureInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
		cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
		if (decriptedLoad)
		{
			ArbitraryLoad(arbitraryPath);
		}
		else
		{
			LoadLevel(GlobalValues.MainValues.levelPath);
		}
		if (editor)
		{
			ETS.SetCustomTheme(customSet.theme);
		}
		// Splitting on both separators handles files saved with either line ending; each row is
		// one step along the track.
		string[] rows = levelData.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
		// Five lanes per row, with one spare row; rows without a comma stay null here.
		dataCapsule[,] tiles = new dataCapsule[5, rows.Length + 1];
		// Seven columns so lane j lives at j + 1, leaving a border column on each side of the five
		// lanes.
		byte[,] groundCollisions = new byte[7, rows.Length];
		// Three height layers by eleven columns, lanes offset by 3, so collision shapes can reach
		// up to three columns past either edge.
		byte[,,] enemyCollisions = new byte[3, 11, rows.Length];
		for (int i = 0; i < rows.Length; i++)
		{
			if (!rows[i].Contains(","))
			{
				continue;
			}
			string[] cells = rows[i].Split(',');
			// Cells beyond the fifth lane are ignored.
			for (int j = 0; j < cells.Length && j < tiles.GetLength(0); j++)
			{
				int enemyID = 0;
				string args = "";
				string enemyArgs = "";
				tiles[j, i] = new dataCapsule();
				int id;
				// A cell is either "id" or "id:enemyID[:args[:enemyArgs]]"; for example "12:3:a:b"
				// gives ID 12, enemy 3, Args "a", enemyArgs "b", while "12" leaves enemy 0 and
				// both args empty.
				if (!cells[j].Contains(":"))
				{
					id = int.Parse(cells[j]);
				}
				else
				{
					string[] cellParts = cells[j].Split(':');
					id = int.Parse(cellParts[0]);
					enemyID = int.Parse(cellParts[1]);
					if (cellParts.Length >= 3)
					{
						args = cellParts[2];
					}
					if (cellParts.Length >= 4)
					{
						enemyArgs = cellParts[3];
					}
				}
				tiles[j, i].ID = id;
				tiles[j, i].enemyID = enemyID;
				tiles[j, i].Args = args;
				tiles[j, i].enemyArgs = enemyArgs;
				for (int k = 0; k < ids.Length; k++)
				{
					if (id == ids[k])
					{
						groundCollisions[j + 1, i] = 1;
						break;
					}
				}
				// The editor needs only the tile grid and the basic ground marks, so the shaped
				// collisions below are built for gameplay only.
				if (editor)
				{
					continue;
				}
				foreach (CollisionSetup collisionSetup in groundedCollisionBlock)
				{
					if (collisionSetup.ID != id)
					{
						continue;
					}
					for (int l = 0; l < collisionSetup.block.Length; l++)
					{
						// A block offset is applied only if the target lane stays within 0 to 4
						// and the target row lies above row 0 and inside the map.
						if (j + collisionSetup.block[l].x < 5 && j + collisionSetup.block[l].x >= 0 && i + collisionSetup.block[l].z > 0 && i + collisionSetup.block[l].z < groundCollisions.GetLength(1))
						{
							if (collisionSetup.ground)
							{
								groundCollisions[j + collisionSetup.block[l].x + 1, i + collisionSetup.block[l].z] = collisionSetup.block[l].collisionType;
							}
							else
							{
								enemyCollisions[collisionSetup.block[l].yLayer, collisionSetup.block[l].x + j + 3, collisionSetup.block[l].z + i] = collisionSetup.block[l].collisionType;
							}
						}
					}
				}
				// enemyID and collisionID are both one-based, so a zero or out-of-range enemyID,
				// or a collisionID of 0, means this cell adds no enemy collision.
				if (enemyID - 1 < 0 || enemyID - 1 >= tg.objs.Length || tg.objs[enemyID - 1].collisionID - 1 < 0)
				{
					continue;
				}
				for (int m = 0; m < collisionBlock[tg.objs[enemyID - 1].collisionID - 1].block.Length; m++)
				{
					CollisionSetup enemySetup = collisionBlock[tg.objs[enemyID - 1].collisionID - 1];
					// Bounds are checked against the eleven-column layout, and a cell already
					// holding 5 or 6 is never overwritten by an enemy shape.
					if (enemySetup.block[m].x + j + 3 >= 0 && enemySetup.block[m].x + j + 3 < 11 && enemySetup.block[m].z + i >= 0 && enemySetup.block[m].z + i < enemyCollisions.GetLength(2) && enemyCollisions[enemySetup.block[m].yLayer, enemySetup.block[m].x + j + 3, enemySetup.block[m].z + i] != 5 && enemyCollisions[enemySetup.block[m].yLayer, enemySetup.block[m].x + j + 3, enemySetup.block[m].z + i] != 6)
					{
						enemyCollisions[enemySetup.block[m].yLayer, enemySetup.block[m].x + j + 3, enemySetup.block[m].z + i] = enemySetup.block[m].collisionType;
					}
				}
			}
		}
		Debug.Log(levelEvents);
		// Only the first line of the events text is used; its entries are separated by ';'.
		string[] events = levelEvents.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.None)[0].Split(';');
		ThemeCapsule[] themeEvent = new ThemeCapsule[0];
		FilterInfo[] filterEvent = new FilterInfo[0];
		for (int j = 0; j < events.Length; j++)
		{
			string[] eventParts = events[j].Split(':');
			// Theme entry: "1:tile,themeID" with an optional design list
			// "type,style/type,style/..." in the third part, or in the fourth when four parts are
			// present.
			if (eventParts[0].Equals("1"))
			{
				string[] themeValues = eventParts[1].Split(',');
				ThemeCapsule themeCapsule = new ThemeCapsule();
				themeCapsule.Tile = int.Parse(themeValues[0]);
				themeCapsule.ThemeID = int.Parse(themeValues[1]);
				if (eventParts.Length == 3)
				{
					string[] designs = eventParts[2].Split('/');
					themeCapsule.levelDesign = new LevelDesign[designs.Length];
					for (int k = 0; k < designs.Length; k++)
					{
						themeCapsule.levelDesign[k] = new LevelDesign();
						string[] design = designs[k].Split(',');
						themeCapsule.levelDesign[k].type = short.Parse(design[0]);
						themeCapsule.levelDesign[k].style = byte.Parse(design[1]);
					}
				}
				if (eventParts.Length == 4)
				{
					string[] designs = eventParts[3].Split('/');
					themeCapsule.levelDesign = new LevelDesign[designs.Length];
					for (int l = 0; l < designs.Length; l++)
					{
						themeCapsule.levelDesign[l] = new LevelDesign();
						string[] design = designs[l].Split(',');
						themeCapsule.levelDesign[l].type = short.Parse(design[0]);
						themeCapsule.levelDesign[l].style = byte.Parse(design[1]);
					}
				}
				themeEvent = Editor1.AddTheme(themeEvent, themeCapsule);
			}
			// Filter entry: "2:tile:effect:effect...", requiring at least one effect; every part
			// after the tile is kept as a raw string for the editor to parse later.
			if (eventParts[0].Equals("2"))
			{
				string[] filterData = new string[] { eventParts[2] };
				for (int m = 3; m < eventParts.Length; m++)
				{
					filterData = GlobalValues.Methods.Append(filterData, eventParts[m]);
				}
				FilterInfo filter = new FilterInfo(int.Parse(eventParts[1]), filterData);
				filterEvent = GlobalValues.Methods.Append(filterEvent, filter);
			}
		}
		string[] header = levelHeader.Split(';');
		if (!editor)
		{
			// Commas become dots so that speeds saved as "7,5" parse as 7.5 with the dot culture.
			header[4] = header[4].Replace(',', '.');
			GlobalValues.MainValues.levelSpeed = float.Parse(header[4], cultureInfo);
			float levelLength = float.Parse(header[5], cultureInfo);
			// Lengths under 5 are raised to 5; with the default header, "36" is kept as 36.
			if (levelLength < 5f)
			{
				levelLength = 5f;
			}
			GlobalValues.MainValues.levelLength = levelLength;
			// Any value other than empty or "false" turns these flags on; with the default header,
			// field 0 "RSR380-1b" switches the shadow on.
			GlobalValues.MainValues.startPortal = header[8] != "" && header[8] != "false";
			GlobalValues.MainValues.invencible = header[9] != "" && header[9] != "false";
			GlobalValues.MainValues.shadow = header[0] != "" && header[0] != "false";
			shadow.SetActive(GlobalValues.MainValues.shadow);
			portal.SetActive(GlobalValues.MainValues.startPortal);
			ui.gemsMax = byte.Parse(header[6]);
			ui.crownMax = byte.Parse(header[7]);
			ui.SetLevelInfo(header[1]);
			te.SetValues(filterEvent, themeEvent);
			tg.SetValues(tiles, Mathf.RoundToInt(levelLength));
			ge.SetCollisions(groundCollisions, enemyCollisions);
			levelTracker.levelSpeed = float.Parse(header[4], cultureInfo);
			gs.levelSpeed = float.Parse(header[4], cultureInfo);
			if (music.Length > 4)
			{
				FileBrowserHelpers.WriteBytesToFile(Application.persistentDataPath + "/baseMusic.bm", music);
				StartCoroutine(SetMusic());
			}
			return;
		}
		core1.themes = themeEvent;
		// Each raw filter string is "end,type/startValues/endValues"; all three '/' parts are
		// indexed before the type is checked, so even a twist entry needs two slashes.
		FilterCapsule[] filters = new FilterCapsule[filterEvent.Length];
		for (int m = 0; m < filters.Length; m++)
		{
			filters[m] = new FilterCapsule();
			filters[m].Tile = filterEvent[m].pos;
			foreach (string effect in filterEvent[m].data)
			{
				string[] effectParts = effect.Split('/');
				string[] endAndType = effectParts[0].Split(',');
				string[] startValues = effectParts[1].Split(',');
				string[] endValues = effectParts[2].Split(',');
				// Type 0 reads RGBA start and end colours, type 1 reads two Vector2s, types 2 to 5
				// read one float each, and type 6 only sets useTwist when its first field is above
				// 0.
				if (endAndType[1].Equals("0"))
				{
					filters[m].SetGrayScale(float.Parse(endAndType[0], cultureInfo), new Color(float.Parse(startValues[0], cultureInfo), float.Parse(startValues[1], cultureInfo), float.Parse(startValues[2], cultureInfo), float.Parse(startValues[3], cultureInfo)), new Color(float.Parse(endValues[0], cultureInfo), float.Parse(endValues[1], cultureInfo), float.Parse(endValues[2], cultureInfo), float.Parse(endValues[3], cultureInfo)));
					continue;
				}
				if (endAndType[1].Equals("1"))
				{
					filters[m].SetChromaticAberration(float.Parse(endAndType[0], cultureInfo), new Vector2(float.Parse(startValues[0], cultureInfo), float.Parse(startValues[1], cultureInfo)), new Vector2(float.Parse(endValues[0], cultureInfo), float.Parse(endValues[1], cultureInfo)));
					continue;
				}
				if (endAndType[1].Equals("2"))
				{
					filters[m].SetNegative(float.Parse(endAndType[0], cultureInfo), float.Parse(startValues[0], cultureInfo), float.Parse(endValues[0], cultureInfo));
					continue;
				}
				if (endAndType[1].Equals("3"))
				{
					filters[m].SetGlitch(float.Parse(endAndType[0], cultureInfo), float.Parse(startValues[0], cultureInfo), float.Parse(endValues[0], cultureInfo));
					continue;
				}
				if (endAndType[1].Equals("4"))
				{
					filters[m].SetScanLines(float.Parse(endAndType[0], cultureInfo), float.Parse(startValues[0], cultureInfo), float.Parse(endValues[0], cultureInfo));
					continue;
				}
				if (endAndType[1].Equals("5"))
				{
					filters[m].SetHueShifting(float.Parse(endAndType[0], cultureInfo), float.Parse(startValues[0], cultureInfo), float.Parse(endValues[0], cultureInfo));
					continue;
				}
				if (endAndType[1].Equals("6"))
				{
					filters[m].useTwist = int.Parse(endAndType[0]) > 0;
				}
			}
		}
		core1.filters = filters;
		core1.SetData(tiles, header);
	}

	/// <summary>
	/// Rolls 1 to 5 (the upper bound is exclusive) and only rewrites enemy 189. Rolls 1 to 4 give
	/// 185 to 188, and roll 5 also gives 185, so 185 comes up twice as often.
	/// </summary>
	private void RandomJumping(int x, int z)
	{
		int enemyID = levelMemory[x, z].enemyID;
		int roll = UnityEngine.Random.Range(1, 6);
		if (enemyID == 189)
		{
			if (roll == 1)
			{
				levelMemory[x, z].enemyID = 185;
			}
			if (roll == 2)
			{
				levelMemory[x, z].enemyID = 186;
			}
			if (roll == 3)
			{
				levelMemory[x, z].enemyID = 187;
			}
			if (roll == 4)
			{
				levelMemory[x, z].enemyID = 188;
			}
			if (roll == 5)
			{
				levelMemory[x, z].enemyID = 185;
			}
		}
	}

	/// <summary>
	/// Serialises the editor state back into levelEvents and levelData, then saves. Every theme
	/// needs a non-null levelDesign, and dc must hold non-null capsules for five lanes by
	/// levelLength rows.
	/// </summary>
	public void CompileData(dataCapsule[,] dc, ThemeCapsule[] tc, FilterCapsule[] fc, int levelLength, bool play = false)
	{
		string[] themeEvents = new string[tc.Length];
		for (int i = 0; i < tc.Length; i++)
		{
			string[] designs = new string[tc[i].levelDesign.Length];
			for (int j = 0; j < tc[i].levelDesign.Length; j++)
			{
				designs[j] = $"{tc[i].levelDesign[j].type},{tc[i].levelDesign[j].style}";
			}
			themeEvents[i] = $"1:{tc[i].Tile},{tc[i].ThemeID}:{string.Join("/", designs)}";
		}
		string[] filterEvents = new string[fc.Length];
		for (int k = 0; k < fc.Length; k++)
		{
			// Effects are appended in a fixed order, glitch, chromatic, gray, hue, lines,
			// negative, with the twist always last, so every filter entry has at least one effect
			// part.
			filterEvents[k] = $"2:{fc[k].Tile}";
			if (fc[k].useArtifacts)
			{
				filterEvents[k] = filterEvents[k] + ":" + fc[k].GetGlitch();
			}
			if (fc[k].useChromatic)
			{
				filterEvents[k] = filterEvents[k] + ":" + fc[k].GetChromaticAberration();
			}
			if (fc[k].useGrayScale)
			{
				filterEvents[k] = filterEvents[k] + ":" + fc[k].GetGrayScale();
			}
			if (fc[k].useHueShift)
			{
				filterEvents[k] = filterEvents[k] + ":" + fc[k].GetHueShifting();
			}
			if (fc[k].useLines)
			{
				filterEvents[k] = filterEvents[k] + ":" + fc[k].GetScanLines();
			}
			if (fc[k].useNegative)
			{
				filterEvents[k] = filterEvents[k] + ":" + fc[k].GetNegative();
			}
			filterEvents[k] = filterEvents[k] + ":" + fc[k].GetTwist();
		}
		levelEvents = string.Join(";", themeEvents);
		// The ';' separator is added even when there are no filter events, leaving a trailing
		// empty entry.
		levelEvents = levelEvents + ";" + string.Join(";", filterEvents);
		string[] rows = new string[levelLength];
		for (int l = 0; l < levelLength; l++)
		{
			string[] cells = new string[5];
			for (int m = 0; m < 5; m++)
			{
				cells[m] = dc[m, l].ID.ToString();
				// Suffixes are written only as far as needed, with "n" marking an empty arg. For
				// example, ID 4, enemy 0, Args "n" and enemyArgs "x" gives "4:0:n:x", while ID 4
				// with enemy 0 and both args "n" gives just "4".
				if (dc[m, l].enemyID != 0 || !dc[m, l].Args.Equals("n") || !dc[m, l].enemyArgs.Equals("n"))
				{
					cells[m] = cells[m] + ":" + dc[m, l].enemyID;
				}
				if (!dc[m, l].Args.Equals("n") || !dc[m, l].enemyArgs.Equals("n"))
				{
					cells[m] = cells[m] + ":" + dc[m, l].Args;
				}
				if (!dc[m, l].enemyArgs.Equals("n"))
				{
					cells[m] = cells[m] + ":" + dc[m, l].enemyArgs;
				}
			}
			rows[l] = string.Join(",", cells);
		}
		levelData = string.Join(Environment.NewLine, rows);
		// A "null" path means the level was never saved, so a save dialog picks the file before
		// the optional switch to scene 1.
		if (GlobalValues.MainValues.levelPath != "null")
		{
			SaveLevel(GlobalValues.MainValues.levelPath);
			if (play)
			{
				SceneManager.LoadScene(1);
			}
		}
		else
		{
			StartCoroutine(SaveNewLevel(play));
		}
	}

	public void LoadMusic()
	{
		StartCoroutine(SelectMusic());
	}

	/// <summary>
	/// The chosen MP3's bytes replace music and are written into the file on the next save.
	/// </summary>
	private IEnumerator SelectMusic()
	{
		SetFilter(1);
		yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, "Load Custom Music", "Select");
		if (FileBrowser.Success)
		{
			music = FileBrowserHelpers.ReadBytesFromFile(FileBrowser.Result[0]);
		}
	}

	public void LoadTexture(int i)
	{
		StartCoroutine(SelectTexture(i));
	}

	private IEnumerator SelectTexture(int i)
	{
		SetFilter(2);
		yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, "Load Custom Texture", "Select");
		if (FileBrowser.Success)
		{
			Debug.LogFormat(" {0}", i);
			// Bytes go into the shared TempRes slot i, and Refresh lets the theme settings pick
			// them up.
			EditorThemeSettings.TempRes[i] = FileBrowserHelpers.ReadBytesFromFile(FileBrowser.Result[0]);
			ETS.Refresh();
		}
	}

	private IEnumerator SaveNewLevel(bool load = false)
	{
		SetFilter(0);
		yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, "Save Level", "Save");
		if (FileBrowser.Success)
		{
			GlobalValues.MainValues.levelPath = FileBrowser.Result[0];
			SaveLevel(FileBrowser.Result[0]);
			if (load)
			{
				SceneManager.LoadScene(1);
			}
		}
	}

	private IEnumerator SetMusic()
	{
		using UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + Application.persistentDataPath + "/baseMusic.bm", AudioType.MPEG);
		yield return www.SendWebRequest();
		musicPlayer.clip = DownloadHandlerAudioClip.GetContent(www);
	}

	public void SetHeader(string[] header)
	{
		for (int i = 0; i < header.Length; i++)
		{
			Debug.Log($"Argument{i}: {header[i]}");
		}
		levelHeader = string.Join(";", header);
	}

	private void LoadLevel(string levelPath)
	{
		// Files of eight bytes or less cannot hold more than the identifier and are skipped,
		// leaving the current header, events and data unchanged.
		if (new FileInfo(levelPath).Length <= 8)
		{
			return;
		}
		BinaryReader binaryReader = null;
		using (FileStream file = new FileStream(levelPath, FileMode.Open))
		{
			using (binaryReader = new BinaryReader(file))
			{
				// With a wrong identifier nothing is read, so the fields keep their previous or
				// default values.
				if (GlobalValues.MainValues.levelIdentifier.SequenceEqual(binaryReader.ReadBytes(7)))
				{
					binaryReader.ReadBytes(1);
					byte[] headerBlock = ReadBlock(binaryReader);
					byte[] eventsBlock = ReadBlock(binaryReader);
					byte[] dataBlock = ReadBlock(binaryReader);
					// The music block is stored raw, unlike the text blocks, which pass through
					// GZip.Decompress and then GZip.Decrypt.
					music = ReadBlock(binaryReader);
					levelHeader = GZip.Decrypt(GZip.Decompress(headerBlock));
					levelEvents = GZip.Decrypt(GZip.Decompress(eventsBlock));
					levelData = GZip.Decrypt(GZip.Decompress(dataBlock));
					// The resource block and textures are read inside the try, so a read or parse
					// failure there leaves an empty custom theme list instead of aborting the
					// load.
					try
					{
						byte[] resBlock = ReadBlock(binaryReader);
						resData = GZip.Decrypt(GZip.Decompress(resBlock));
						customSet.Read(resData);
						int themeCount = binaryReader.ReadInt32();
						GlobalValues.MainValues.TexturePool.Clear();
						for (int i = 0; i < themeCount; i++)
						{
							Theme theme = customSet.theme[i];
							theme.Texture = new List<byte[]>();
							GlobalValues.MainValues.TexturePool.Add(new List<Texture>());
							// Each custom theme carries exactly eight textures, matching the count
							// SaveLevel writes.
							for (int j = 0; j <= 7; j++)
							{
								theme.Texture.Add(ReadBlock(binaryReader));
								Texture2D texture2D = new Texture2D(0, 0);
								texture2D.LoadImage(theme.Texture[j]);
								GlobalValues.MainValues.TexturePool[i].Add(texture2D);
							}
							customSet.theme[i] = theme;
						}
					}
					catch
					{
						customSet = new CustomSystem();
						customSet.theme = new List<Theme>();
					}
					if (customSet == null)
					{
						customSet = new CustomSystem();
						customSet.theme = new List<Theme>();
					}
				}
				binaryReader.Close();
			}
			file.Close();
		}
	}

	/// <summary>
	/// Reads a block with an Int32 length prefix; lengths that are negative or longer than the
	/// bytes left in the stream throw before any allocation.
	/// </summary>
	private static byte[] ReadBlock(BinaryReader reader)
	{
		int length = reader.ReadInt32();
		if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
		{
			throw new InvalidDataException("Level block length out of range");
		}
		return reader.ReadBytes(length);
	}

	/// <summary>
	/// Writes the identifier, then length-prefixed header, events, data, music and resource blocks,
	/// a theme count, and eight length-prefixed textures per theme. LoadLevel depends on exactly
	/// this order.
	/// </summary>
	private void SaveLevel(string levelPath)
	{
		// Takes the themes from EditorThemeSettings, so every theme written needs eight non-null
		// texture entries.
		customSet.theme = EditorThemeSettings.customThemes;
		resData = customSet.toString();
		Debug.Log(resData.Length);
		if (levelPath == "new")
		{
			GlobalValues.MainValues.levelPath = GlobalValues.Methods.NextAvaliableFile();
			levelPath = GlobalValues.MainValues.levelPath;
		}
		using (FileStream output = new FileStream(levelPath, FileMode.Create))
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(output))
			{
				byte[] headerBlock = GZip.Compress(GZip.Encrypt(levelHeader));
				byte[] eventsBlock = GZip.Compress(GZip.Encrypt(levelEvents));
				byte[] dataBlock = GZip.Compress(GZip.Encrypt(levelData));
				byte[] resBlock = GZip.Compress(GZip.Encrypt(resData));
				binaryWriter.Write(levelAddress);
				binaryWriter.Write(headerBlock.Length);
				binaryWriter.Write(headerBlock, 0, headerBlock.Length);
				binaryWriter.Write(eventsBlock.Length);
				binaryWriter.Write(eventsBlock, 0, eventsBlock.Length);
				binaryWriter.Write(dataBlock.Length);
				binaryWriter.Write(dataBlock, 0, dataBlock.Length);
				binaryWriter.Write(music.Length);
				binaryWriter.Write(music, 0, music.Length);
				binaryWriter.Write(resBlock.Length);
				binaryWriter.Write(resBlock, 0, resBlock.Length);
				binaryWriter.Write(customSet.theme.Count);
				for (int i = 0; i < customSet.theme.Count; i++)
				{
					for (int j = 0; j <= 7; j++)
					{
						byte[] texture = customSet.theme[i].Texture[j];
						binaryWriter.Write(texture.Length);
						binaryWriter.Write(texture, 0, texture.Length);
					}
				}
				binaryWriter.Close();
			}
			output.Close();
		}
	}

	/// <summary>
	/// Moves the first block of grounded setup 16 sideways by tg.jumpnum: 1 gives 0, 2 gives 1, 3
	/// gives -1, 4 gives 2 and 5 gives -2; any other value leaves it unchanged.
	/// </summary>
	private void SetRandomJumpingCollision()
	{
		int jumpnum = tg.jumpnum;
		if (jumpnum == 1)
		{
			groundedCollisionBlock[16].block[0].x = 0;
		}
		if (jumpnum == 2)
		{
			groundedCollisionBlock[16].block[0].x = 1;
		}
		if (jumpnum == 3)
		{
			groundedCollisionBlock[16].block[0].x = -1;
		}
		if (jumpnum == 4)
		{
			groundedCollisionBlock[16].block[0].x = 2;
		}
		if (jumpnum == 5)
		{
			groundedCollisionBlock[16].block[0].x = -2;
		}
	}
}
