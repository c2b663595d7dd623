/*
 * Den music entry holding an audio music reference and an image reference, both loaded from its
 * chart row.
 */
using UnityEngine;

[System.Serializable]
public class DenMusicDef : BaseDef 
{
	public string audioMusicRef;
	public string imageRef;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		audioMusicRef = LoadString("AudioMusicRef");
		imageRef = LoadString("ImageRef");
	}
}
