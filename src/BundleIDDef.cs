/*
 * Def holding a single bundle path read from the Path column.
 */
using System;

[Serializable]
public class BundleIDDef : BaseDef
{
	public string path;

	public override void LoadEntry()
	{
		base.LoadEntry();
		path = LoadString("Path");
	}
}
