/*
 * Bundled avatar pattern def that also stores an icon bundle ID.
 */
using System;

[Serializable]
public class AvatarPatternDef : BundledDef
{
	public string iconBundleID;

	public override void LoadEntry()
	{
		base.LoadEntry();
		iconBundleID = LoadString("IconBundleID");
	}
}
