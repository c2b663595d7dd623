/*
 * Purchasable den entry with level and image references, a localized name, an environment type and
 * UI placement values.
 */
using UnityEngine;

[System.Serializable]
public class DenDef : PurchasableDef 
{
	public string levelRef;
	public string imageChartRef;
	public string localizedName;
	
	public float uiScale = 200;
	public Vector3 uiRotation = SharedUtils.Zero;
	public Vector3 uiPosition = SharedUtils.Zero;
	
	public EEnvironmentType environmentType;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		
		imageChartRef = LoadString("ImageChartRef");
		levelRef = LoadString("LevelRef");	
		
		localizedName = LoadString("LocalizedName");
		
		// The loaded integer is cast directly to EEnvironmentType, with no range check.
		environmentType = (EEnvironmentType)LoadInt("EnvironmentType");
		
		uiRotation = LoadVector3("UIRotation");
		uiPosition = LoadVector3("UIPosition");
		uiScale = LoadFloat("UIScale");
	}
	
	/// <summary>
	/// Overrides PurchasableDef: trading is allowed unless cantTrade is set.
	/// </summary>
	public override bool canTrade
	{
		get
		{
			return !cantTrade;
		}	
	}
	
	/// <summary>
	/// Likewise, recycling is allowed unless cantRecycle is set.
	/// </summary>
	public override bool canRecycle
	{
		get
		{
			return !cantRecycle;
		}	
	}
}
