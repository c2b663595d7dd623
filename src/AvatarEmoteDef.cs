/*
 * Bundled emote from a chart row: a persistence flag, duration, scale and the list IDs from its
 * PersistentLists column.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AvatarEmoteDef : BundledDef
{
	public bool isPersistent;

	public float duration;

	public List<string> persistentListsDefIDs;

	public float scale;

	public override void LoadEntry()
	{
		base.LoadEntry();
		isPersistent = LoadBool("IsPersistent", false);
		duration = LoadFloat("Duration");
		persistentListsDefIDs = LoadStringList("PersistentLists", false);
		scale = LoadFloat("Scale");
	}
}
