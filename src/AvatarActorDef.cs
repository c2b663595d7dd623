/*
 * Bundled avatar actor def that adds nothing beyond base loading.
 */
using System;

[Serializable]
public class AvatarActorDef : BundledDef
{
	public override void LoadEntry()
	{
		base.LoadEntry();
	}
}
