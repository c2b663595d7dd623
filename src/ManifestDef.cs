using System;
using UnityEngine;

/// <summary>
/// One bundle file: the def ID is the file name, the def name the bundle ID. A packed bundle lives
/// inside the pack named packDefName. Streaming bundles ship with the app and count as cached.
/// </summary>
[Serializable]
public class ManifestDef : BaseDef
{
	public int timestamp;
	public bool packed;
	public string packDefName;
	public bool streaming;

	public string DownloadURL
	{
		get
		{
			if (streaming) return "file://" + Application.dataPath + "/StreamingAssets/" + defID;
			return GlobalSettingsManager.GetNetworkAssetBundleURL() + defID;
		}
	}

	public bool IsCached { get { return streaming; } }

	public override void LoadEntry()
	{
		base.LoadEntry();
		timestamp = LoadInt("Timestamp");
		packed = LoadBool("Packed", false);
		packDefName = LoadString("PackDefName");
	}
}
