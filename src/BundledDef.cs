using System;

/// <summary>
/// A def with an asset bundle. The chart sets fullBundleID to its BundleRoot followed by bundleID.
/// </summary>
[Serializable]
public class BundledDef : BaseDef
{
	public string bundleID;
	public string fullBundleID;

	public override void LoadEntry()
	{
		base.LoadEntry();
		bundleID = LoadString("BundleID");
		fullBundleID = bundleID;
	}
}
