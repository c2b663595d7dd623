/*
 * IAP store tile. Setup fills in price, name and icon from the def and decides whether the tile
 * counts as purchased. It dims the icon and disables the button when the item is purchased or the
 * avatar is already owned. Clicking asks the IAP window to open the bundle's detail view.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_IAP : ManagedBehaviour
{
	[Header("StoreStatus")]
	public UI_Btn_Master.ObjectStoreStatus status;
	
	[Header("References")]
	public UILabel labelPrice;
	public UILabel labelName;
	public UITexture textureBundleIcon;
	
	public GameObject groupLoading;
	public GameObject groupPriceTag;
	
	private bool _isPurchased = false;
	public GameObject groupIsPurchased;
	public GameObject groupNotPurchased;
	public GameObject groupLimitedTime;
	
	private IAPDef _iapDef;
	
	public override void MOnDestroy()
	{
		base.MOnDestroy();
		textureBundleIcon.mainTexture = null;
	}
	
	public void Setup(IAPDef inDef, bool inOwnsAvatar)
	{
		if (inDef != null)
		{
			if (inDef.purchaseableItem != null)
			{
				labelPrice.text = inDef.purchaseableItem.localizedPriceString;
			}
			labelName.text = LocalizationChartData.GetString(inDef.localizedNameID);

			_iapDef = inDef;
			SharedUtils.SetIconUsingImageDefID(inDef.iconImageRef, textureBundleIcon);
			// Only single-purchase defs can count as purchased; a def with canBuyMultipleTimes
			// stays buyable after any number of purchases.
			_isPurchased = (!inDef.canBuyMultipleTimes && UserInfo.Me.PurchasedIAPDefIds.Contains(inDef.defID));
			
			UIButton myButton = gameObject.GetComponent<UIButton>();
			if (myButton != null)
			{
				if (_isPurchased || inOwnsAvatar)
				{
					myButton.isEnabled = false;
					textureBundleIcon.color = SharedUtils.SetColor(255,255,255,120);
				}
			}
			
			// Owning the avatar decides which group shows, ahead of the purchase record.
			if (inOwnsAvatar)
			{
				SharedUtils.SetActiveUI(groupIsPurchased, inOwnsAvatar);
				SharedUtils.SetActiveUI(groupNotPurchased, !inOwnsAvatar);
			}
			else
			{
				SharedUtils.SetActiveUI(groupIsPurchased, _isPurchased);
				SharedUtils.SetActiveUI(groupNotPurchased, !_isPurchased);
			}
			
			// Reads groupIsPurchased as toggled just above, so the limited-time stamp shows only
			// when the def asks for it and the tile is not shown as purchased.
			SharedUtils.SetActiveUI(groupLimitedTime, (inDef.showLimitedTimeStamp && !groupIsPurchased.activeSelf));
			TweenRotation limitedTimeSpinner = groupLimitedTime.GetComponentInChildren<TweenRotation>();
			if (limitedTimeSpinner)
			{
				// Random spin duration between 0.5 and 0.8 seconds, so stamps on several tiles
				// turn at different speeds.
				limitedTimeSpinner.duration = Random.Range(.5f, .8f);
			}
		}
		else
		{
			Dbg.LogError("Purchasable Def is NULL!");
		}
	}
	
	public void BtnClicked_BundleItem()
	{
		UI_Window_IAP.instance.OpenBundleDetailWindow(_iapDef);
	}
	
	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}
}
