/*
 * A spinner-style picker. Start subscribes to the centering component and builds one
 * UI_DropDownItem per configured name under the grid, then centres on the first item shortly
 * after. Whenever a different item becomes centred, the previous one is deselected and the new one
 * selected. That item calls back SetSelected here, which stores the index and text, refreshes the
 * username creation window's input and plays tween group 4.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_DropDownList : ManagedBehaviour
{
	public enum ETYPE : int
	{
		Month,
		Day,
		Age
	}
	
	[System.Serializable]
	public class ButtonNameEntry
	{
		
		
		[RootSelector("Localization", "LocalizationChartData", false, true)]
		public string localizationDefID;
		public string number;
	}
	public List<ButtonNameEntry> buttonNames = new List<ButtonNameEntry>();
	
	public string currentSelectedString;
	public int currentSelection = 0;
	public bool selectionMade = false;
		
	public UISprite spriteButtonBG;
	public UISprite spriteBackground;
	public UISprite spriteScrollBG;
	
	public UI_DropDownItem buttonPrefab;
	public List<UI_DropDownItem> spawnedButtons = new List<UI_DropDownItem>();
	public UIGrid grid;
	public UIScrollView scrollview;
	public bool useIndexAsEntry = false;
	public UICenterOnChild centerOnChild;
	private UI_DropDownItem _prevCentered;
	
	public override void Start()
	{
		base.Start();
		
		// Subscribes before building so the delayed CenterOnFirst reaches OnButtonCentered and
		// selects the first item automatically.
		centerOnChild.onCenter += OnButtonCentered;
		BuildButtons();
	}
	
	public void BuildButtons()
	{
		for (int ii = 0; ii < buttonNames.Count; ii++)
		{
			UI_DropDownItem newItem		= SharedUtils.Instance(buttonPrefab) as UI_DropDownItem;
			newItem.transform.parent		= grid.transform;
			newItem.transform.localPosition	= SharedUtils.Zero;
			newItem.transform.localScale	= SharedUtils.One;
			newItem.transform.localRotation	= SharedUtils.Identity;
			
			string nameToSet;
			bool localize = false;
			
			
			// With useIndexAsEntry the label is the 1-based position; otherwise a non-empty number
			// is shown as is, and an empty one falls back to the localization ID, which the item
			// localizes.
			if (useIndexAsEntry == false)
			{
				if (string.IsNullOrEmpty(buttonNames[ii].number))
				{
					nameToSet = buttonNames[ii].localizationDefID;
					localize	= true;
				}
				else
				{
					nameToSet = buttonNames[ii].number;
				}
			}
			else
			{
				nameToSet = (ii + 1).ToString();
			}
			 
			// Items get 1-based indices, so the third name gets index 3; currentSelection
			// therefore holds 1-based values once anything is selected, and 0 before.
			newItem.Setup(spriteScrollBG.width, nameToSet, this, ii + 1, localize);
			spawnedButtons.Add(newItem);
		}
		
		grid.repositionNow	= true;
		scrollview.ResetPosition();
		
		// wait a moment to reset
		Invoke("CenterOnFirst", 0.01f);
	}
	
	// this gets called when we select a string item
	public void SetSelected(string inString, int inIndex)
	{
		currentSelection = inIndex;
		currentSelectedString	= inString;
		
		UI_Window_CreateUsername.instance.UpdateInputData();
		
		selectionMade = true;
		
		UIUtils.PlayTweenGroup(gameObject, 4);
	}
	
	public void UnselectAll() 
	{
		for (int ii = 0; ii < spawnedButtons.Count; ii++) 
		{
			spawnedButtons[ii].SetSelected(false);
		}
	}
	
	private void OnButtonCentered(GameObject centered) 
	{
		if (centered) 
		{
			UI_DropDownItem item = centered.GetComponent<UI_DropDownItem>();
			
			// Centring the same item again does nothing, so the sound, tween and input refresh
			// fire only when the centred item changes.
			if (item && item != _prevCentered) 
			{
				if (_prevCentered) 
				{
					_prevCentered.SetSelected(false);
				}
				
				item.SetSelected(true);
			}
			
			_prevCentered = item;
		}
	}
	
	private void CenterOnFirst() 
	{
		// Needs spawnedButtons to be non-empty; it is reached through Invoke by its string name
		// from BuildButtons, so renaming it breaks that call.
		centerOnChild.CenterOn(spawnedButtons[0].transform);
	}
}
