/*
 * Preset choices: Custom first at 0, then five named colors.
 */
using UnityEngine;

public enum CCGPresets
{
	Custom,
	Red,
	Blue,
	Green,
	Purple,
	Yellow,	
}
