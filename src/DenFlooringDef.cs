/*
 * Flooring entry that loads only the fields PurchasableDef handles.
 */
using UnityEngine;

[System.Serializable]
public class DenFlooringDef : PurchasableDef 
{
	public override void LoadEntry()
	{
		base.LoadEntry();
	}
}
