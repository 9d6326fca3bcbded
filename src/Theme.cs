/*
 * Writes ColorSet as entries each followed by "-"; read overwrites existing ColorSet entries by
 * index, so the list must already hold as many entries as are to be read.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Theme
{
    public List<byte[]> Texture;
    public List<string> ColorSet = new List<string>();

    public string toString()
    {
        string s = "";
        for (int i = 0; i < ColorSet.Count; i++)
        {
            s += ColorSet[i];
            s += "-";
        }
        return s;
    }

    public void read(string s)
    {
        string[] sList = s.Split('-');
        for(int i = 0; i < ColorSet.Count; i++)
        {
            ColorSet[i] = sList[i];
        }
    }
}
