/*
 * Skin assets map skin IDs to textures and carry the atlas and the key, pressed, outline and
 * inline-text colors that UI_Keyboard_Key.ApplySkin applies.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KeyboardSkinEntry
{
	public KeyboardSkinID 				skinID;
	public Texture2D 					texture;
}

[CreateAssetMenu(menuName = "Keyboard/Skin", 
	             fileName = "UI_Keyboard_Skin",
				 order = 100)]
public class UI_Keyboard_Skin : ScriptableObject
{
	public UIAtlas						skinAtlas;
	public List<KeyboardSkinEntry> 		skinEntries				= new List<KeyboardSkinEntry>();
	public Texture2D					defaultSkinEntry;
	public Color						colorKeyDefault;
	public Color						colorKeyPressed;
	public Color						colorInlineInputText;
	public Color 						colorKeyOutline;

	/// <summary>
	/// Linear search that returns the first matching entry, so with duplicate IDs the earlier one
	/// wins; with no match it logs an error and falls back to defaultSkinEntry.
	/// </summary>
	public Texture2D 					GetTextureForSkinID(KeyboardSkinID inSkinID)
	{
		for (int i = 0; i < skinEntries.Count; i++)
		{
			if (skinEntries[i].skinID == inSkinID)
			{
				return skinEntries[i].texture;
			}
		}
		Dbg.LogError("Keyboard skin: " + name + " missing entry for skinID: " + inSkinID.ToString());
		return defaultSkinEntry;
	}
}
