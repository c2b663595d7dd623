/*
 * Sort category for accessories: an image reference and the attach point it groups, read from a
 * chart row.
 */
using System;

[Serializable]
public class AvatarAccessorySortDef : BaseDef
{
	public string imageRef;

	public Actor_Accessory_AttachPoint attachPoint;

	public override void LoadEntry()
	{
		base.LoadEntry();
		imageRef = LoadString("ImageRef");
		attachPoint = (Actor_Accessory_AttachPoint)LoadInt("AttachPoint");
	}
}
