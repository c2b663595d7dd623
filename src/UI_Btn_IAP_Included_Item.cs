/*
 * One line in an IAP bundle's contents. Setup shows a name and icon and styles gem bonuses
 * differently. When given a sub-list, it builds one label per entry in gridItemList and sizes the
 * background to fit. ExpandItemListUp and ExpandItemListDwn play tween group 22 with the flag true
 * or false.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Btn_IAP_Included_Item : MonoBehaviour 
{
	public UILabel labelName;
	public UITexture texture;
	public GameObject groupIsGems;
	
	[Header("DetailList")]
	public GameObject groupHasItemList;
	public GameObject groupItemList;
	public UILabel labelItemListItem;
	public UIGrid gridItemList;
	
	public UISprite spriteBG;
	public UISprite spriteBGshadow;
	
	public List<string> includedItems = new List<string>();
	
	public void Setup(string inLocalizedName, string inImageDefId, bool isGemBonus, List<string> inItemList = null)
	{
		if (isGemBonus)
		{
			labelName.overflowMethod = UILabel.Overflow.ShrinkContent;
			labelName.color = SharedUtils.SetColor(66, 177, 255);
			labelName.effectStyle = UILabel.Effect.Outline;
			SharedUtils.SetActiveUI(groupIsGems, true);
		}
		
		labelName.text = inLocalizedName;
		if (inImageDefId != null)
		{
			texture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			// SetIconScale runs as a callback once the icon is set, then fits the longer side of
			// the texture to 100.
			SharedUtils.SetIconUsingImageDefID(inImageDefId, texture, SharedUtils.EImageQuality.HQ, SetIconScale);
		}
		else
		{
			SharedUtils.SetActiveUI(texture.gameObject, false); // For Gems
		}
		
		bool isExpandable = inItemList != null;
		
		SharedUtils.SetActiveUI(groupHasItemList, isExpandable);
		
		if (isExpandable)
		{
			for (int i = 0; i < inItemList.Count; ++i)
			{
				UILabel newLabel = SharedUtils.Instance(labelItemListItem) as UILabel;
				newLabel.transform.parent = gridItemList.transform;
				newLabel.transform.localScale = SharedUtils.One;
				newLabel.transform.localRotation = Quaternion.identity;
				newLabel.transform.localPosition = SharedUtils.Zero;
				
				newLabel.text = inItemList[i];
			}
			// height plus padding
			float gridCellPadding = (gridItemList.cellHeight - labelItemListItem.height);
			spriteBG.height = Mathf.RoundToInt(((labelItemListItem.height+gridCellPadding) * inItemList.Count) + 60);
			spriteBGshadow.height = spriteBG.height;
			// Asks the grid to lay out the labels just added.
			gridItemList.repositionNow = true;
		}
	}
	
	private void SetIconScale()
	{
		// A wider texture gets width 100 with its height derived from it; a square or taller
		// texture gets height 100 instead.
		if (texture.width > texture.height)
		{
			texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			texture.width = 100;
		}
		else
		{
			texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			texture.height = 100;
		}
	}
	
	public void ExpandItemListUp()
	{
		UIUtils.PlayTweenGroup(this.gameObject, 22, true);
	}
	
	public void ExpandItemListDwn()
	{
		UIUtils.PlayTweenGroup(this.gameObject, 22, false);
	}
}
