	/*
	 * Supplies an array-append extension and a finder for the next unused numbered level path.
	 */
	using UnityEngine;
	using System;
	using SimpleFileBrowser;

	namespace GlobalValues {
		public static class Methods{

			public static T[] Append<T>(this T[] array, T item){
				if (array == null)
				{
					return new T[] { item };
				}
				// Array.Resize swaps in a new, longer array, so callers must keep the return
				// value.
				Array.Resize(ref array, array.Length + 1);
				array[array.Length - 1] = item;
				return array;
			}
			
			public static string NextAvaliableFile(){
				bool stop = false;
				string v = "null";
				int ib = 0;

				while(!stop){
				int i = System.IO.Directory.GetFiles(Application.persistentDataPath + "/levels").Length + ib;
				// The index is zero-padded to five digits, so 3 existing files give "level00003";
				// if that path exists, "level00004" is tried next, and so on.
				string p = Application.persistentDataPath + "/levels/level" + new string('0', 5 - Convert.ToString(i).Length) + Convert.ToString(i);
				
				if(!FileBrowserHelpers.FileExists(p)){
					stop = true;
					v = p;
				}
				
				ib += 1;
				}
				Debug.Log(v);
				return v;
 			}

		}
	}
