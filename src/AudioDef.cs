/*
 * Describes one playable sound event read from a chart row: category, audio source bundle, clip
 * list, volume, looping, random mode and instance limits. The NonSerialized fields hold runtime
 * state; runtimeCategoryDef is filled by the audio chart's Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioDef : BaseDef
{
	public string categoryDefID = string.Empty;

	public string audioSourceFullBundleID;

	public float volume = 1f;

	public bool looping;

	public List<string> clipDefIDs = new List<string>();

	public AudioRandomMode randomMode;

	public float delay;

	[NonSerialized]
	public List<int> runtimeAvailableRandomClips = new List<int>();

	/// <summary>
	/// Starts at -1, an index no clip has.
	/// </summary>
	[NonSerialized]
	public int runtimeLastPlayedClipIndex = -1;

	public float minTimeBetweenPlay = 0.1f;

	public int maxInstanceCount;

	public AudioInstanceLimitMode instanceLimitMode;

	[NonSerialized]
	public AudioCategoryDef runtimeCategoryDef;

	[NonSerialized]
	public float runtimeLastPlayedTime;

	[NonSerialized]
	public int runtimeInstanceCount;

	[NonSerialized]
	public bool runtimeModifiedByTool;

	public override void LoadEntry()
	{
		base.LoadEntry();
		// The stored value gets the Audio/Sources/ prefix and then goes through
		// BundleManager.RepairBundleIDString.
		audioSourceFullBundleID = BundleManager.RepairBundleIDString("Audio/Sources/" + LoadString("AudioSourceBundleID"));
		volume = LoadFloat("Volume");
		looping = LoadBool("Looping", false);
		categoryDefID = LoadString("Category");
		maxInstanceCount = LoadInt("MaxInstanceCount");
		minTimeBetweenPlay = LoadFloat("MinTimeBetweenPlay");
		clipDefIDs.Clear();
		// Clip IDs come as one '&'-joined string; 'a&b' gives two IDs and an empty string gives
		// one empty ID.
		string[] array = LoadString("Clips").Split('&');
		for (int i = 0; i < array.Length; i++)
		{
			clipDefIDs.Add(array[i]);
		}
		randomMode = (AudioRandomMode)LoadInt("RandomMode");
		instanceLimitMode = (AudioInstanceLimitMode)LoadInt("InstanceLimitMode");
	}
}
