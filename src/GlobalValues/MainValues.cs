	/*
	 * Keeps game-wide settings and runtime state in static fields, so every scene and script
	 * reading MainValues shares one copy until the process ends. It also lazily builds one
	 * invariant-separator culture and serves textures from a nested pool that other code must fill
	 * first.
	 */
	using UnityEngine;
	using SimpleFileBrowser;
	using System.Collections.Generic;
	using System.Globalization;

	namespace GlobalValues{
		public class MainValues
		{
			public static float speedtime = 1;

			public static Transform levelProgress = null;
			public static Transform camera = null;
			public static Transform ball = null;
			public static GameEvents gameEvents = null;

			public static AnimationCurve[] curves = null;

			public static short[] levelStyle = new short[4];
			public static string levelPath = "null";
			public static string fanmadePath = "";

			public static byte[] enemyType = new byte[1];
			public static byte[] levelIdentifier = new byte[]{0x6c, 0x06, 0x05, 0x4c, 0x35, 0x5f, 0x7f};

			public static bool loose = false;
			public static bool win = false;

			public static bool editor = false;
			public static bool preview = false;
			public static bool startPortal = false;
			public static bool shadow = true;
			public static bool useHud = true;
			public static bool showFPS = false;
			public static bool invencible = false;
			public static bool useDebugger = true;

			public static int levelType = 0;

			public static float deletePos = -20;
			public static float levelSpeed = 8f;
			public static float levelLength = 30f;
			public static float startPos = 0f;
			public static float widthSize = 1f;
			public static float lastEditorPos = 0;
			public static float moveReactionDistance = 5.5f;
			public static float moveFinishOffset = 2.5f;
			public static float gameSpeed = 1;

			public static int[,] randers = new int[5, 8192];
			
			private static CultureInfo ci = null;
			/// <summary>
			/// The clone is built on first call and cached, and its decimal separator is forced to
			/// ".", so numbers formatted or parsed with it read like "1.5" in every locale; cloning
			/// is needed because the current culture may be read-only.
			/// </summary>
			public static CultureInfo GetCI(){
				if(ci == null){
				ci = (CultureInfo) CultureInfo.CurrentCulture.Clone();
				ci.NumberFormat.NumberDecimalSeparator = ".";
				}
				return ci;
			}

			public static List<List<Texture>> TexturePool = new List<List<Texture>>();

			/// <summary>
			/// Throws an out-of-range exception unless TexturePool already holds list i with at
			/// least j+1 entries.
			/// </summary>
			public static Texture getTexture(int i, int j){
					return TexturePool[i][j];
			}
		}
	}
