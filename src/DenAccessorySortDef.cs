/*
 * Sort category entry that adds only an image reference to its base fields.
 */
using UnityEngine;

[System.Serializable]
public class DenAccessorySortDef : BaseDef 
{
	public string imageRef;

	public override void LoadEntry()
	{
		base.LoadEntry();

		imageRef = LoadString("ImageRef");		
	}

}
