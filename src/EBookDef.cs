/*
 * Purchasable e-book entry that adds a MiniGameRef string to its base fields.
 */
using UnityEngine;

[System.Serializable]
public class EBookDef : PurchasableDef 
{
	public string miniGameRef;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		
		miniGameRef = LoadString("MiniGameRef");
	}
}
