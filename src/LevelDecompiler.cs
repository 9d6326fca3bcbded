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

	public int[] ids;

	public string musicPath;

	private byte[] music = new byte[4];

	private byte[] res = new byte[4];

	public CollisionSetup[] collisionBlock;

	public CollisionSetup[] groundedCollisionBlock;

	public CollisionSetup[] collisionBackup;

	public string levelHeader = "RSR380-1b;null;<color=#00FF00>Editor Tester</color>;null;7;36;0;0;false;false;false;";

	public string levelEvents;

	public string levelData;

	public string resData;

	public GameObject checkmark;

	public FanmadeImporter fanmadeImporter;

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
			if (!(GlobalValues.MainValues.levelPath != "null"))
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
		yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, allowMultiSelection: false, null, null, "Load Rolling Sky Remake Level", "Load");
		if (FileBrowser.Success)
		{
			GlobalValues.MainValues.levelPath = FileBrowser.Result[0];
			DecompileData();
		}
	}

	private void DecompileData()
	{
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
		string[] array = levelData.Split(new string[2] { Environment.NewLine, "\n" }, StringSplitOptions.None);
		dataCapsule[,] array2 = new dataCapsule[5, array.Length + 1];
		byte[,] array3 = new byte[7, array.Length];
		byte[,,] array4 = new byte[3, 11, array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (!array[i].Contains(","))
			{
				continue;
			}
			string[] array5 = array[i].Split(',');
			for (int j = 0; j < array5.Length && j < array2.GetLength(0); j++)
			{
				int enemyID = 0;
				string args = "";
				string enemyArgs = "";
				array2[j, i] = new dataCapsule();
				int id;
				if (!array5[j].Contains(":"))
				{
					id = int.Parse(array5[j]);
				}
				else
				{
					string[] array6 = array5[j].Split(':');
					id = int.Parse(array6[0]);
					enemyID = int.Parse(array6[1]);
					if (array6.Length >= 3)
					{
						args = array6[2];
					}
					if (array6.Length >= 4)
					{
						enemyArgs = array6[3];
					}
				}
				array2[j, i].ID = id;
				array2[j, i].enemyID = enemyID;
				array2[j, i].Args = args;
				array2[j, i].enemyArgs = enemyArgs;
				for (int k = 0; k < ids.Length; k++)
				{
					if (id == ids[k])
					{
						array3[j + 1, i] = 1;
						break;
					}
				}
				if (editor)
				{
					continue;
				}
				CollisionSetup[] array7 = groundedCollisionBlock;
				foreach (CollisionSetup collisionSetup in array7)
				{
					if (collisionSetup.ID != id)
					{
						continue;
					}
					for (int l = 0; l < collisionSetup.block.Length; l++)
					{
						if (j + collisionSetup.block[l].x < 5 && j + collisionSetup.block[l].x >= 0 && i + collisionSetup.block[l].z > 0 && i + collisionSetup.block[l].z < array3.GetLength(1))
						{
							if (collisionSetup.ground)
							{
								array3[j + collisionSetup.block[l].x + 1, i + collisionSetup.block[l].z] = collisionSetup.block[l].collisionType;
							}
							else
							{
								array4[collisionSetup.block[l].yLayer, collisionSetup.block[l].x + j + 3, collisionSetup.block[l].z + i] = collisionSetup.block[l].collisionType;
							}
						}
					}
				}
				if (enemyID - 1 < 0 || enemyID - 1 >= tg.objs.Length || tg.objs[enemyID - 1].collisionID - 1 < 0)
				{
					continue;
				}
				for (int m = 0; m < collisionBlock[tg.objs[enemyID - 1].collisionID - 1].block.Length; m++)
				{
					CollisionSetup collisionSetup2 = collisionBlock[tg.objs[enemyID - 1].collisionID - 1];
					if (collisionSetup2.block[m].x + j + 3 >= 0 && collisionSetup2.block[m].x + j + 3 < 11 && collisionSetup2.block[m].z + i >= 0 && collisionSetup2.block[m].z + i < array4.GetLength(2) && array4[collisionSetup2.block[m].yLayer, collisionSetup2.block[m].x + j + 3, collisionSetup2.block[m].z + i] != 5 && array4[collisionSetup2.block[m].yLayer, collisionSetup2.block[m].x + j + 3, collisionSetup2.block[m].z + i] != 6)
					{
						array4[collisionSetup2.block[m].yLayer, collisionSetup2.block[m].x + j + 3, collisionSetup2.block[m].z + i] = collisionSetup2.block[m].collisionType;
					}
				}
			}
		}
		Debug.Log(levelEvents);
		string[] array8 = levelEvents.Split(new string[2] { Environment.NewLine, "\n" }, StringSplitOptions.None)[0].Split(';');
		ThemeCapsule[] themeEvent = new ThemeCapsule[0];
		FilterInfo[] filterEvent = new FilterInfo[0];
		for (int j = 0; j < array8.Length; j++)
		{
			string[] array9 = array8[j].Split(':');
			if (array9[0].Equals("1"))
			{
				string[] array10 = array9[1].Split(',');
				ThemeCapsule themeCapsule = new ThemeCapsule();
				themeCapsule.Tile = int.Parse(array10[0]);
				themeCapsule.ThemeID = int.Parse(array10[1]);
				if (array9.Length == 3)
				{
					string[] array11 = array9[2].Split('/');
					themeCapsule.levelDesign = new LevelDesign[array11.Length];
					for (int k = 0; k < array11.Length; k++)
					{
						themeCapsule.levelDesign[k] = new LevelDesign();
						string[] array12 = array11[k].Split(',');
						themeCapsule.levelDesign[k].type = short.Parse(array12[0]);
						themeCapsule.levelDesign[k].style = byte.Parse(array12[1]);
					}
				}
				if (array9.Length == 4)
				{
					string[] array13 = array9[3].Split('/');
					themeCapsule.levelDesign = new LevelDesign[array13.Length];
					for (int l = 0; l < array13.Length; l++)
					{
						themeCapsule.levelDesign[l] = new LevelDesign();
						string[] array14 = array13[l].Split(',');
						themeCapsule.levelDesign[l].type = short.Parse(array14[0]);
						themeCapsule.levelDesign[l].style = byte.Parse(array14[1]);
					}
				}
				themeEvent = Editor1.AddTheme(themeEvent, themeCapsule);
			}
			if (array9[0].Equals("2"))
			{
				string[] array15 = new string[1] { array9[2] };
				for (int m = 3; m < array9.Length; m++)
				{
					array15 = GlobalValues.Methods.Append(array15, array9[m]);
				}
				FilterInfo item = new FilterInfo(int.Parse(array9[1]), array15);
				filterEvent = GlobalValues.Methods.Append(filterEvent, item);
			}
		}
		string[] array16 = levelHeader.Split(';');
		if (!editor)
		{
			array16[4] = array16[4].Replace(',', '.');
			GlobalValues.MainValues.levelSpeed = float.Parse(array16[4], cultureInfo);
			float num = float.Parse(array16[5], cultureInfo);
			if (num < 5f)
			{
				num = 5f;
			}
			GlobalValues.MainValues.levelLength = num;
			GlobalValues.MainValues.startPortal = array16[8] != "" && array16[8] != "false";
			GlobalValues.MainValues.invencible = array16[9] != "" && array16[9] != "false";
			GlobalValues.MainValues.shadow = array16[0] != "" && array16[0] != "false";
			shadow.SetActive(GlobalValues.MainValues.shadow);
			portal.SetActive(GlobalValues.MainValues.startPortal);
			ui.gemsMax = byte.Parse(array16[6]);
			ui.crownMax = byte.Parse(array16[7]);
			ui.SetLevelInfo(array16[1]);
			te.SetValues(filterEvent, themeEvent);
			tg.SetValues(array2, Mathf.RoundToInt(num));
			ge.SetCollisions(array3, array4);
			levelTracker.levelSpeed = float.Parse(array16[4], cultureInfo);
			gs.levelSpeed = float.Parse(array16[4], cultureInfo);
			if (music.Length > 4)
			{
				FileBrowserHelpers.WriteBytesToFile(Application.persistentDataPath + "/baseMusic.bm", music);
				StartCoroutine(SetMusic());
			}
			return;
		}
		core1.themes = themeEvent;
		FilterCapsule[] array17 = new FilterCapsule[filterEvent.Length];
		for (int m = 0; m < array17.Length; m++)
		{
			array17[m] = new FilterCapsule();
			array17[m].Tile = filterEvent[m].pos;
			string[] array18 = filterEvent[m].data;
			foreach (string obj in array18)
			{
				string[] array19 = obj.Split('/');
				string[] array20 = array19[0].Split(',');
				string[] array21 = array19[1].Split(',');
				string[] array22 = array19[2].Split(',');
				if (array20[1].Equals("0"))
				{
					array17[m].SetGrayScale(float.Parse(array20[0], cultureInfo), new Color(float.Parse(array21[0], cultureInfo), float.Parse(array21[1], cultureInfo), float.Parse(array21[2], cultureInfo), float.Parse(array21[3], cultureInfo)), new Color(float.Parse(array22[0], cultureInfo), float.Parse(array22[1], cultureInfo), float.Parse(array22[2], cultureInfo), float.Parse(array22[3], cultureInfo)));
					continue;
				}
				if (array20[1].Equals("1"))
				{
					array17[m].SetChromaticAberration(float.Parse(array20[0], cultureInfo), new Vector2(float.Parse(array21[0], cultureInfo), float.Parse(array21[1], cultureInfo)), new Vector2(float.Parse(array22[0], cultureInfo), float.Parse(array22[1], cultureInfo)));
					continue;
				}
				if (array20[1].Equals("2"))
				{
					array17[m].SetNegative(float.Parse(array20[0], cultureInfo), float.Parse(array21[0], cultureInfo), float.Parse(array22[0], cultureInfo));
					continue;
				}
				if (array20[1].Equals("3"))
				{
					array17[m].SetGlitch(float.Parse(array20[0], cultureInfo), float.Parse(array21[0], cultureInfo), float.Parse(array22[0], cultureInfo));
					continue;
				}
				if (array20[1].Equals("4"))
				{
					array17[m].SetScanLines(float.Parse(array20[0], cultureInfo), float.Parse(array21[0], cultureInfo), float.Parse(array22[0], cultureInfo));
					continue;
				}
				if (array20[1].Equals("5"))
				{
					array17[m].SetHueShifting(float.Parse(array20[0], cultureInfo), float.Parse(array21[0], cultureInfo), float.Parse(array22[0], cultureInfo));
					continue;
				}
				if (array20[1].Equals("6"))
				{
					array17[m].useTwist = int.Parse(array20[0]) > 0;
				}
			}
		}
		core1.filters = array17;
		core1.SetData(array2, array16);
	}

	private void RandomJumping(int x, int z)
	{
		int num = levelMemory[x, z].enemyID;
		int num2 = UnityEngine.Random.Range(1, 6);
		if (num == 189)
		{
			if (num2 == 1)
			{
				levelMemory[x, z].enemyID = 185;
			}
			if (num2 == 2)
			{
				levelMemory[x, z].enemyID = 186;
			}
			if (num2 == 3)
			{
				levelMemory[x, z].enemyID = 187;
			}
			if (num2 == 4)
			{
				levelMemory[x, z].enemyID = 188;
			}
			if (num2 == 5)
			{
				levelMemory[x, z].enemyID = 185;
			}
		}
	}

	public void CompileData(dataCapsule[,] dc, ThemeCapsule[] tc, FilterCapsule[] fc, int levelLength, bool play = false)
	{
		string[] array = new string[tc.Length];
		for (int i = 0; i < tc.Length; i++)
		{
			string[] array2 = new string[tc[i].levelDesign.Length];
			for (int j = 0; j < tc[i].levelDesign.Length; j++)
			{
				array2[j] = $"{tc[i].levelDesign[j].type},{tc[i].levelDesign[j].style}";
			}
			array[i] = $"1:{tc[i].Tile},{tc[i].ThemeID}:{string.Join("/", array2)}";
		}
		string[] array3 = new string[fc.Length];
		for (int k = 0; k < fc.Length; k++)
		{
			array3[k] = $"2:{fc[k].Tile}";
			if (fc[k].useArtifacts)
			{
				array3[k] = array3[k] + ":" + fc[k].GetGlitch();
			}
			if (fc[k].useChromatic)
			{
				array3[k] = array3[k] + ":" + fc[k].GetChromaticAberration();
			}
			if (fc[k].useGrayScale)
			{
				array3[k] = array3[k] + ":" + fc[k].GetGrayScale();
			}
			if (fc[k].useHueShift)
			{
				array3[k] = array3[k] + ":" + fc[k].GetHueShifting();
			}
			if (fc[k].useLines)
			{
				array3[k] = array3[k] + ":" + fc[k].GetScanLines();
			}
			if (fc[k].useNegative)
			{
				array3[k] = array3[k] + ":" + fc[k].GetNegative();
			}
			array3[k] = array3[k] + ":" + fc[k].GetTwist();
		}
		levelEvents = string.Join(";", array);
		levelEvents = levelEvents + ";" + string.Join(";", array3);
		string[] array4 = new string[levelLength];
		for (int l = 0; l < levelLength; l++)
		{
			string[] array5 = new string[5];
			for (int m = 0; m < 5; m++)
			{
				array5[m] = dc[m, l].ID.ToString();
				if (dc[m, l].enemyID != 0 || !dc[m, l].Args.Equals("n") || !dc[m, l].enemyArgs.Equals("n"))
				{
					array5[m] = array5[m] + ":" + dc[m, l].enemyID;
				}
				if (!dc[m, l].Args.Equals("n") || !dc[m, l].enemyArgs.Equals("n"))
				{
					array5[m] = array5[m] + ":" + dc[m, l].Args;
				}
				if (!dc[m, l].enemyArgs.Equals("n"))
				{
					array5[m] = array5[m] + ":" + dc[m, l].enemyArgs;
				}
			}
			array4[l] = string.Join(",", array5);
		}
		levelData = string.Join(Environment.NewLine, array4);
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
		if (new FileInfo(levelPath).Length <= 8)
		{
			return;
		}
		BinaryReader binaryReader = null;
		using (FileStream file = new FileStream(levelPath, FileMode.Open))
		{
			using (binaryReader = new BinaryReader(file))
			{
				if (GlobalValues.MainValues.levelIdentifier.SequenceEqual(binaryReader.ReadBytes(7)))
				{
					binaryReader.ReadBytes(1);
					byte[] bytes = ReadBlock(binaryReader);
					byte[] bytes2 = ReadBlock(binaryReader);
					byte[] bytes3 = ReadBlock(binaryReader);
					music = ReadBlock(binaryReader);
					levelHeader = GZip.Decrypt(GZip.Decompress(bytes));
					levelEvents = GZip.Decrypt(GZip.Decompress(bytes2));
					levelData = GZip.Decrypt(GZip.Decompress(bytes3));
					try
					{
						byte[] bytes4 = ReadBlock(binaryReader);
						resData = GZip.Decrypt(GZip.Decompress(bytes4));
						customSet.Read(resData);
						int num = binaryReader.ReadInt32();
						GlobalValues.MainValues.TexturePool.Clear();
						for (int i = 0; i < num; i++)
						{
							Theme value = customSet.theme[i];
							value.Texture = new List<byte[]>();
							GlobalValues.MainValues.TexturePool.Add(new List<Texture>());
							for (int j = 0; j <= 7; j++)
							{
								value.Texture.Add(ReadBlock(binaryReader));
								Texture2D texture2D = new Texture2D(0, 0);
								texture2D.LoadImage(value.Texture[j]);
								GlobalValues.MainValues.TexturePool[i].Add(texture2D);
							}
							customSet.theme[i] = value;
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

	private static byte[] ReadBlock(BinaryReader reader)
	{
		int num = reader.ReadInt32();
		if (num < 0 || num > reader.BaseStream.Length - reader.BaseStream.Position)
		{
			throw new InvalidDataException("Level block length out of range");
		}
		return reader.ReadBytes(num);
	}

	private void SaveLevel(string levelPath)
	{
		customSet.theme = EditorThemeSettings.Cs;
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
				byte[] bytes = GZip.Compress(GZip.Encrypt(levelHeader));
				byte[] bytes2 = GZip.Compress(GZip.Encrypt(levelEvents));
				byte[] bytes3 = GZip.Compress(GZip.Encrypt(levelData));
				byte[] bytes4 = GZip.Compress(GZip.Encrypt(resData));
				binaryWriter.Write(levelAddress);
				binaryWriter.Write(bytes.Length);
				binaryWriter.Write(bytes, 0, bytes.Length);
				binaryWriter.Write(bytes2.Length);
				binaryWriter.Write(bytes2, 0, bytes2.Length);
				binaryWriter.Write(bytes3.Length);
				binaryWriter.Write(bytes3, 0, bytes3.Length);
				binaryWriter.Write(music.Length);
				binaryWriter.Write(music, 0, music.Length);
				binaryWriter.Write(bytes4.Length);
				binaryWriter.Write(bytes4, 0, bytes4.Length);
				binaryWriter.Write(customSet.theme.Count);
				for (int i = 0; i < customSet.theme.Count; i++)
				{
					for (int j = 0; j <= 7; j++)
					{
						byte[] array = customSet.theme[i].Texture[j];
						binaryWriter.Write(array.Length);
						binaryWriter.Write(array, 0, array.Length);
					}
				}
				binaryWriter.Close();
			}
			output.Close();
		}
	}

	private void SetRandomJumpingCollision()
	{
		int num = tg.jumpnum;
		if (num == 1)
		{
			groundedCollisionBlock[16].block[0].x = 0;
		}
		if (num == 2)
		{
			groundedCollisionBlock[16].block[0].x = 1;
		}
		if (num == 3)
		{
			groundedCollisionBlock[16].block[0].x = -1;
		}
		if (num == 4)
		{
			groundedCollisionBlock[16].block[0].x = 2;
		}
		if (num == 5)
		{
			groundedCollisionBlock[16].block[0].x = -2;
		}
	}
}
