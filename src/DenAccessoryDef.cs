/*
 * Purchasable den accessory entry: placement location, item type, climb and stack rules, sort
 * tags, color option IDs, and scale, rotation and position for both UI and table display.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DenAccessoryDef : PurchasableDef 
{
	[Header("Accessory Info")]
	public EItemLocation itemLocation;
	public EItemType itemType;
	public string bundleTag;
	public bool canClimb;
	public bool canStack;
	public bool canStackOn;
	public List<string> sortTags = new List<string>();
	/// <summary>
	/// Each inner list holds the color def IDs of one color option; DenAccessoryChartData.Init
	/// fills colors with the same outer shape.
	/// </summary>
	public List<List<string>> colorDefIDs = new List<List<string>>(); //List<List<T>> not serialized
	/// <summary>
	/// Stays empty until DenAccessoryChartData.Init runs.
	/// </summary>
	public List<List<Color>> colors = new List<List<Color>>();
	
	/// <summary>
	/// These defaults, 200 here and 1 for tableScale, are overwritten by the loaded values in
	/// LoadEntry.
	/// </summary>
	public float uiScale = 200;
	public Vector3 uiRotation = SharedUtils.Zero;
	public Vector3 uiPosition = SharedUtils.Zero;
	
	public float tableScale = 1;
	public Vector3 tableRotation = SharedUtils.Zero;
	public Vector3 tablePosition = SharedUtils.Zero;
	
	public enum EItemLocation
	{
		ALL = 0,
		GROUND = 1,
		WALL = 2
	}
	
	public enum EItemType
	{
		GENERIC = 0, // stuff that doesn't fit in a specific category
		RUG = 1,
		PLUSHIE = 2,
		FISH = 3,
		WALLPAPER = 4,
		FLOORING = 5,
	}

	public override void LoadEntry()
	{
		base.LoadEntry();
		
		bundleTag = LoadString("BundleTag");

		// The loaded integers are cast straight to the enums, so a number outside the declared
		// members is kept as an unnamed enum value.
		itemLocation = (EItemLocation)LoadInt("ItemLocation");
		itemType = (EItemType)LoadInt("ItemType");
		
		sortTags = LoadStringList("SortTag");
		colorDefIDs = LoadColorRefList("ColorList");

		canClimb = LoadBool("CanClimb");
		canStack = LoadBool("CanStack");
		canStackOn = LoadBool("CanStackOn");
		
		uiRotation = LoadVector3("UIRotation");
		uiPosition = LoadVector3("UIPosition");
		uiScale = LoadFloat("UIScale");
		
		tableScale = LoadFloat("TableScale");
		tablePosition = LoadVector3("TablePosition");
		tableRotation = LoadVector3("TableRotation");
	}
}
