/*
 * Builds a row of category buttons for avatar or den accessories from chart data and keeps one of
 * them selected. Setup reads category IDs, names and images into three parallel lists and can drop
 * categories that have no items. BuildList then creates one button per entry, sorts the names
 * alphabetically, selects the first one by name, and sets each button's depth by that order.
 * Buttons report back through SetSelectedButton, which raises the static SortItems event. For den
 * accessories, MUpdate clicks the first alphabetical button whenever nothing is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_SortList : ManagedBehaviour
{
	public enum ESortType
	{
		AVATAR_ACCESSORIES,
		DEN_ACCESSORIES,
	}
	
	/// <summary>
	/// Set in Setup; MUpdate reads it to decide whether a selection must be forced.
	/// </summary>
	private ESortType _sortType = ESortType.AVATAR_ACCESSORIES;

	public UI_Btn_SortItem sortButtonPrefab = null;
	public UIGrid grid = null;
	public Transform scollBG = null;
	
	/// <summary>
	/// Set at the end of the first Setup. Later Setup calls do nothing, even with a different sort
	/// type, so each instance builds its list once.
	/// </summary>
	private bool _setup = false;	
	/// <summary>
	/// Category names. Index i matches _sortIDs[i] and _imageDefs[i] until BuildList sorts this
	/// list in place.
	/// </summary>
	private List<string> _sortList = new List<string>();
	public List<string> sortList
	{
		get { return _sortList; }
	}
	
	private List<string> _sortIDs = new List<string>();
	public List<string> sortIDs
	{
		get { return _sortIDs; }
	}

	private List<UI_Btn_SortItem> _sortButtons = new List<UI_Btn_SortItem>();
	public List<UI_Btn_SortItem> SortButtons
	{
		get { return _sortButtons; }
	}

	private List<ImageDef> _imageDefs = new List<ImageDef>();
	
	public UI_Btn_SortItem selectedButton { get; private set; }

	/// <summary>
	/// Raised by SetSelectedButton when the caller forces it or when an avatar clothing window
	/// instance exists.
	/// </summary>
	public static event Action SortItems;

	public void Setup(ESortType inSortType, bool isRecycle = false)
	{
		if (!_setup)
		{	
			// Removes buttons left from an earlier build before new ones are added.
			ClearList();
			
			// Default cell width; BuildList narrows it to 140 when there are seven or more
			// buttons.
			grid.cellWidth = 200;
			
			_imageDefs.Clear ();
			_sortIDs.Clear();
			_sortList.Clear();

			_sortType = inSortType;
			switch(inSortType)
			{
			case ESortType.AVATAR_ACCESSORIES:
				_sortIDs = ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>.GetDefIDs();
				_sortList = ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>.GetDefNames();
				// Looks up one image per ID through the category's imageRef, so the three lists
				// end up the same length.
				for (int a = 0; a < _sortIDs.Count; a++)
				{
					AvatarAccessorySortDef sortItem = ChartDataObject<AvatarAccessorySortDef, AvatarAccessorySortChartData>.GetDefWithDefID(_sortIDs[a]);
					ImageDef img = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(sortItem.imageRef);
					_imageDefs.Add(img);
				}
				
				if(isRecycle == false)
				{
					// Walks backwards so that RemoveAt never shifts an index that is still to be
					// visited. It removes the same index from all three lists to keep them
					// aligned; removing index 2 of 5, for example, leaves indices 0 and 1 in place
					// for the next steps.
					for(int i = _sortIDs.Count - 1; i >= 0; --i)
					{
						List<AvatarAccessoryInfo> itemList = new List<AvatarAccessoryInfo>();
						// On the level with this ID, the best-dressed item lookup decides whether
						// a category counts as empty.
						if(SingletonManagerBase<LevelManager>.instance.currentLevelID == "21886")
						{
							itemList = SharedUtils.GetAvatarItemsBestDressed(_sortIDs[i]);
						}
						else
						{
							itemList = SharedUtils.GetAvatarItems(_sortIDs[i]);
						}
						if(itemList.Count == 0)
						{
							_sortList.RemoveAt(i);
							_sortIDs.RemoveAt(i);
							_imageDefs.RemoveAt(i);
						}
					}
				}

				break;
			case ESortType.DEN_ACCESSORIES:
				_sortIDs = ChartDataObject<DenAccessorySortDef, DenAccessorySortChartData>.GetDefIDs();
				_sortList = ChartDataObject<DenAccessorySortDef, DenAccessorySortChartData>.GetDefNames();
				for (int a = 0; a < _sortIDs.Count; a++)
				{
					DenAccessorySortDef sortItem = ChartDataObject<DenAccessorySortDef, DenAccessorySortChartData>.GetDefWithDefID(_sortIDs[a]);
					ImageDef img = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(sortItem.imageRef);
					_imageDefs.Add(img);
				}
				if(isRecycle == false)
				{
					for(int i = _sortIDs.Count - 1; i >= 0; --i)
					{
						List<DenAccessoryInfo> itemList = SharedUtils.GetDenItems(_sortIDs[i]);
						if(itemList.Count == 0)
						{
							_sortList.RemoveAt(i);
							_sortIDs.RemoveAt(i);
							_imageDefs.RemoveAt(i);
						}
					}
				}
				break;
			default:
				// An unknown type leaves all three lists empty, so BuildList creates no buttons.
				Dbg.Log(inSortType + " is unsupported as a sort type");
				break;
			}
			
			BuildList();
			
			_setup = true;
		}
	}
	
	private void ClearList()
	{
		// Destroy is deferred to the end of the frame, so childCount does not change during this
		// loop and every child is visited.
		for(int i = 0; i < grid.transform.childCount; i++)
		{
			Transform t = grid.transform.GetChild(i);
			Destroy(t.gameObject);
		}

		_sortButtons.Clear();
	}
	
	public void BtnClicked()
	{
		if(gameObject.activeSelf)
		{
			SharedUtils.SetActiveUI(gameObject, false);
		}
		else
		{
			SharedUtils.SetActiveUI(gameObject, true);
		}
	}
	
	private void BuildList()
	{
		grid.sorting = UIGrid.Sorting.Alphabetic;
		for(int i = 0; i < _imageDefs.Count; ++i)
		{
			//Adds button to grid, sets up the text and sprite
			UI_Btn_SortItem newButton = SharedUtils.Instance(sortButtonPrefab) as UI_Btn_SortItem;
			newButton.transform.parent = grid.transform;
			newButton.transform.localPosition = SharedUtils.Zero;
			newButton.transform.localScale = SharedUtils.One;
			newButton.transform.localRotation = SharedUtils.Identity;

			SharedUtils.SetActiveUI (newButton.gameObject, false);
			SharedUtils.SetActiveUI (newButton.gameObject, true);

			ImageDef imageDef = _imageDefs[i];

			newButton.Setup(imageDef, _sortList[i], this);
			_sortButtons.Add(newButton);
		}
		
		// sortedList is the same object as _sortList, so Sort reorders _sortList, and the public
		// sortList, in place. The buttons have already been set up with their names by this point.
		List<string> sortedList = _sortList;
		sortedList.Sort();
		// Selects the child whose GameObject name equals the first name alphabetically, without
		// forcing the event. This relies on each button's object name matching its sort name.
		for (int j = 0; j < grid.transform.childCount; ++j)
		{
			Transform t = grid.transform.GetChild(j);
			if(sortedList[0] == t.name)
			{
				UI_Btn_SortItem sortButton = t.GetComponent<UI_Btn_SortItem>();
				SetSelectedButton(sortButton, false);
				break;
			}
		}
		
		SetDepth(sortedList);

		if(_sortButtons.Count >= 7)
		{
			//Scroll horizontal, resize for that
			grid.cellWidth = 140;
		}


		grid.repositionNow = true;
	}
	
	/// <summary>
	/// Sets each button's depth to its name's position in inSortedList. With names B, A, C sorted
	/// to A, B, C, button A gets 0, B gets 1 and C gets 2.
	/// </summary>
	private void SetDepth(List<string> inSortedList)
	{
		List<UI_Btn_SortItem> tempSortButtonList = new List<UI_Btn_SortItem>();
		for(int i = 0; i < inSortedList.Count; ++i)
		{
			Transform name = grid.transform.FindChildByName(inSortedList[i]);
			UI_Btn_SortItem sortButton = name.GetComponent<UI_Btn_SortItem>();
			tempSortButtonList.Add (sortButton);
		}
		
		for (int i = 0; i < tempSortButtonList.Count; ++i)
		{
			tempSortButtonList[i].SetDepth(i);
		}
	}
	
	public override void MUpdate()
	{
		base.MUpdate();

		//Makes sure some button is always selected
		if(_sortType == ESortType.DEN_ACCESSORIES)
		{
			// Runs every frame while nothing is selected, so after SetNoneSelected a den list
			// picks its first alphabetical button again on the next update.
			if(selectedButton == null)
			{
				List<string> sortedList = _sortList;
				sortedList.Sort();
				for (int i = 0; i < grid.transform.childCount; ++i)
				{
					Transform t = grid.transform.GetChild(i);
					if(sortedList[0] == t.name)
					{
						UI_Btn_SortItem sortButton = t.GetComponent<UI_Btn_SortItem>();
						// Selects through the button's own click handling rather than by setting
						// selectedButton directly.
						sortButton.OnClick();
						break;
					}
				}
			}
		}
	}

	public void SetSelectedButton(UI_Btn_SortItem inSelectedButton, bool inForceSort)
	{
		// A null button is logged but still stored.
		if(inSelectedButton == null)
		{
			Dbg.LogError("UI_SortList.SetSelectedButton: inSelectedButton is NULL");
		}
		
		selectedButton = inSelectedButton;

		// BuildList passes false, so its initial selection raises the event only when an avatar
		// clothing window exists.
		if((inForceSort == true) || (UI_Window_AvatarClothing.instance != null)) 
		{
			SortItems();
		}
	}

	/// <summary>
	/// Clears the selection and every button's selected flag without raising SortItems.
	/// </summary>
	public void SetNoneSelected()
	{
		selectedButton = null;
		for(int i = 0; i < SortButtons.Count; i++)
		{
			SortButtons[i].selected = false; 
		}		
	}
}
