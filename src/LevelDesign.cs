/*
 * Holds a short type and a byte style pair, which a theme event stores as "type,style".
 */
using System;

[Serializable]
public class LevelDesign
{
	public short type;

	public byte style;

	public static LevelDesign New(short type, byte style)
	{
		return new LevelDesign
		{
			type = type,
			style = style
		};
	}

	public LevelDesign Copy()
	{
		return new LevelDesign
		{
			type = type,
			style = style
		};
	}
}
