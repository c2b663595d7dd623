using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------
[System.Serializable]
public class IAPDef : PurchasableDef
{
	public string		appleProductID;
	public string		googlePlayProductID;
	public string		iconImageRef;
	public string		detailsImageRef;
	//
	public List<string> bundlePackRefArray 	= new List<string>();
	public bool			canBuyMultipleTimes = false;
	public bool			showLimitedTimeStamp = false;

	//-------------------------
	public string 			productID
	{
		get	{
#if UNITY_ANDROID
			return googlePlayProductID;
#else
			return appleProductID;
#endif
				}
	}

	//-------------------------
	private PurchasableItem _purchasableItem		= null;
	public PurchasableItem 	purchaseableItem
	{
		get	{
				if(_purchasableItem == null)
				{
					foreach(PurchasableItem item in global::Unibiller.AllPurchasableItems)
					{
						if(item.LocalId == productID)
						{
							_purchasableItem = item;
							break;
						}
					}
				}
				return _purchasableItem;
			}
	}

	//-------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		appleProductID		 =  (string)LoadString("AppleProductId");
		googlePlayProductID	 =  (string)LoadString("GooglePlayProductId");
        bundlePackRefArray	 = (List<string>)LoadStringList("BundlePackRefArray");
		iconImageRef		 =  (string)LoadString("IconImageRef");
        detailsImageRef      = (string)LoadString("DetailsImageRef");
		canBuyMultipleTimes  = (bool)LoadBool("CanBuyMultipleTimes", false);
		showLimitedTimeStamp = (bool)LoadBool("ShowLimitedTimeStamp", false);
	}
}

//--------------------------------------------------
public class IAPChartData : ChartDataObject<IAPDef, IAPChartData>
{
}
