/*
 * One entry in a UI_DropDownList. Setup sizes it, labels it and links it to its list. SetSelected
 * recolours it, and when selected it also plays its tween and sound, enlarges the label and
 * reports its text and index back to the list.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_DropDownItem : ManagedBehaviour
{
	public UILabel label;
	public int index;
	public UISprite spriteBG;
	UI_DropDownList dropDownList;
	
	public bool isSelected = false;
	
	private Color colorSelected;
	private Color colorLabelSelected;
	private Color colorUnselected;
	private Color colorLabelUnselected;
	
	public UITweener tweenSelected;
	
	public void Setup(int inWidth, string inString, UI_DropDownList homeList, int inIndex, bool localize)
	{
		colorSelected = SharedUtils.SetColor(113, 255, 94);
		colorLabelSelected = SharedUtils.SetColor(255, 255, 255);
		colorUnselected = SharedUtils.SetColor(128, 128, 128);
		colorLabelUnselected = SharedUtils.SetColor(94, 54, 23);
		
		// Runs after the colours are set because SetSelected reads them; the false branch never
		// touches dropDownList, which is still unassigned at this point.
		SetSelected(false);
		
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		
		if (widget)
		{
			widget.width = inWidth;
		}
		
		if (localize)
		{
			label.text = LocalizationChartData.GetString(inString);
		}
		else
		{
			label.text = inString;
		}
		
		dropDownList = homeList;
		index = inIndex;
	}
	
	public void BtnClicked()
	{
		// A click only recentres the list on this item; selection then follows from the list's
		// onCenter handler.
		dropDownList.centerOnChild.CenterOn(transform);
	}
	
	public void SetSelected(bool InValue)
	{
		if (InValue == true)
		{
			spriteBG.color = colorSelected;
			label.color = colorLabelSelected;
			
			tweenSelected.ResetToBeginning();
			tweenSelected.Play(true);
			
			dropDownList.SetSelected(label.text, index);
			
			SingletonManagerBase<AudioManager>.instance.PlaySound("17911");
			label.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		}
		else
		{
			spriteBG.color = colorUnselected;
			label.color = colorLabelUnselected;
			label.transform.localScale = SharedUtils.One;
		}
	}
}
