/*
 * Asset that stores an editable list of textures, empty by default.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowSkin : ScriptableObject
{
	public List<Texture>				skinTextures			= new List<Texture>();
}
