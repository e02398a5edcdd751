/*
 * Character look and state enums with fixed integer values. GameHUD casts the look enums to int to
 * pick portrait textures and tint colors, so changing a value or its order changes what is drawn.
 */
using UnityEngine;

public enum CharSex : int
{
	Male = 0,
	Female = 1,
}

public enum CharSkinColor : int
{
	White = 0,
	Brown = 1,
	Black = 2,
}

public enum CharStatus : int
{
	Idle = 0,
	Moving = 1,
	Running = 2,
	Hugging = 3,
	Shot = 4,
	Hurt = 5,
}

public enum CharHairStyle : int
{
	Hair1 = 0,
	Hair2 = 1,
	Hair3 = 2,
	Hair4 = 3,
}

/// <summary>
/// Each value is an index into GameHUD.hairColors, which has one color per member in this order.
/// </summary>
public enum CharHairColor : int
{
	Black = 0,
	Brown = 1,
	Blond = 2,
	Ginger = 3,
	Gray = 4,
}

public enum CharClothColor : int
{
	Blue = 0,
	Green = 1,
	Pink = 2,
	Gray = 3,
	Yellow = 4,
	Orange = 5,
	Purple = 6,
	Red = 7,
	Brown = 8,
}

public enum CharAccessory : int
{
	None = 0,
	Moustache = 1,
	Beard = 2,
}
public enum CharGlasses : int
{
	None = 0,
	Regular = 1,
	Sunglasses = 2,
	EyePatch = 3,
}
