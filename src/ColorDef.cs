/*
 * Loads a color entry's primary, body secondary and eye secondary colors from its chart row, each
 * replacing its white default.
 */
using UnityEngine;

[System.Serializable]
public class ColorDef : BaseDef 
{
	public Color primaryColor = Color.white;
	public Color bodySecondaryColor = Color.white;
	public Color eyeSecondaryColor = Color.white;

	public override void LoadEntry()
	{
		base.LoadEntry();
		primaryColor = LoadColor("PrimaryRGB");
		bodySecondaryColor = LoadColor("BodySecondaryRGB");
		eyeSecondaryColor = LoadColor("EyeSecondaryRGB");
	}
}
