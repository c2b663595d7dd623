/*
 * Build version entry whose ID becomes its prefix-stripped name, plus an IP string.
 */
using System;

[Serializable]
public class BuildVersionsDef : BaseDef
{
	public string ip;

	public override void LoadEntry()
	{
		base.LoadEntry();
		defName = defName.Replace("AJM_", string.Empty);
		defID = defName;
		ip = LoadString("IP");
	}
}
