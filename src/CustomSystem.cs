/*
 * Serializes a list of themes to a comma-separated string with the count first, and reads one
 * back; two themes give "2,<theme0>,<theme1>,", and Read then passes fields 1 and 2 to Theme.read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class CustomSystem
{
    public List<Theme> theme = new List<Theme>();

    public CustomSystem()
    {
        theme = new List<Theme>();
    }

    public string toString()
    {
        string s = "";
        s += Convert.ToString(theme.Count);
        s += ",";
        for (int i = 0; i < theme.Count; i++)
        {
            s += theme[i].toString();
            s += ",";
        }
        return s;
    }

    public void Read(string s)
    {
        string[] sList = s.Split(',');
        int size = int.Parse(sList[0]);
        for(int i = 1; i <= size; i++)
        {
            Theme t = new Theme();
            t.read(sList[i]);
            theme.Add(t);
        }
    }
}
