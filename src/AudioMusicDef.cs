/*
 * Music track settings from a chart row: volume plus fade-in and fade-out times, on top of the
 * bundled def data.
 */
using System;

[Serializable]
public class AudioMusicDef : BundledDef
{
	public float volume = 1f;

	public float fadeInTime;

	public float fadeOutTime;

	[NonSerialized]
	public bool runtimeModifiedByTool;

	public override void LoadEntry()
	{
		base.LoadEntry();
		volume = LoadFloat("Volume");
		fadeInTime = LoadFloat("FadeInTime");
		fadeOutTime = LoadFloat("FadeOutTime");
	}
}
