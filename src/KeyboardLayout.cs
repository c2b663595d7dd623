/*
 * Serializable layout that pairs a keyboard type with top and bottom rows.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KeyboardLayout
{
	public KeyboardType				layoutType;
	public List<KeyboardRow> 		topRow;
	public List<KeyboardRow> 		bottomRow;
}
