/*
 * Shows the player's avatar accessories and den items as clickable entries in two tabs so they can
 * be moved into a trade list. Tab clicks only set a desired tab; MUpdate applies it, building that
 * tab's sort list once and its item list once per open, and sets the visibility of every tab,
 * group and trade list each frame. OnOpen resets the build flags, subscribes to sort events and
 * hides the avatar customizer and buddy card; OnClose reverses these. Clicking an entry hands its
 * inventory record to the trade list chosen by SetMode.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Trade : FENSANOR.NGUI.UIWindow
{
    /// <summary>
    /// Widgets for one tab. _sortBult marks the sort list as set up; OnOpen never resets it, so the
    /// sort list is built once for the window's lifetime.
    /// </summary>
    [System.Serializable]
    public class AccessoryMode
    {
        public UITable grid;
        public UIScrollView scrollView;
        public UI_SortList sortList;
        
        public bool _sortBult = false;
    }

    [System.Serializable]
    public class DenItemMode
    {
        public UITable grid;
        public UIScrollView scrollView;
        public UI_SortList sortList;

        public bool _sortBult;
    }

    public delegate void ItemDelegate(PurchasedItemInfo inItem);
   

    

    /// <summary>
    /// None is only the reset value from OnOpen; it differs from any clicked tab, so the first
    /// MUpdate after opening always builds the chosen tab.
    /// </summary>
    public enum Tab
    {
        None,
        DenItems,
        Accessories
    }

    /// <summary>
    /// Selects which trade list receives clicked items and whether items already offered for trade
    /// are hidden.
    /// </summary>
    public enum Mode
    {
        Edit,
        Request,
    }

    [SerializeField]
    AccessoryMode accessoryMode;
    [SerializeField]
    DenItemMode denItemMode;

    /// <summary>
    /// Stays at Edit, the first enum value, until SetMode is called.
    /// </summary>
    Mode mode;
    
    /// <summary>
    /// Click handlers write only _desiredTab; MUpdate compares the two and copies desired into
    /// current once the tab's lists have been started.
    /// </summary>
    private Tab _currentTab;
    private Tab _desiredTab;

    public UI_Trade_Item tradeItemPrefab;

	public GameObject groupDenItems;
	public GameObject tabDenItems;
	public GameObject tabDenItemsOff;
	
	
	public GameObject groupAccessories;
	public GameObject tabAccessories;
	public GameObject tabAccessoriesOff;


    public UI_Window_Trade_List_Base myTradeList;
    public UI_Window_Trade_List_Request myTradeRequestList;

    /// <summary>
    /// Trade items whose inventory entries are left out of the lists. Each entry is matched on both
    /// type and invIndex; null hides nothing.
    /// </summary>
    public List<TradeItem> hideThese;
    ItemDelegate _callback;

    /// <summary>
    /// The entries currently created in each tab, used to destroy them on rebuild and to filter
    /// them on sort.
    /// </summary>
    private List<UI_Trade_Item> _avatarAccessories = new List<UI_Trade_Item>();
    private List<UI_Trade_Item> _denItems = new List<UI_Trade_Item>();

    /// <summary>
    /// Set when a tab's build coroutine starts and cleared by OnOpen, so each open rebuilds from
    /// the current inventory.
    /// </summary>
    private bool _accessoriesBuilt = false;
    private bool _denItemsBuilt = false;


    /// <summary>
    /// Tab changes are only requested by the click handlers and are applied here. The sort list for
    /// a tab is built once, and the item list once per open, the first time that tab is shown.
    /// </summary>
    public override void MUpdate()
    {
        base.MUpdate();

        if (_currentTab != _desiredTab)
        {
            // The sort list is set up once; the item list is rebuilt whenever OnOpen reset its flag.
            if (_desiredTab == Tab.Accessories)
            {
                if (!accessoryMode._sortBult)
                {
                    accessoryMode.sortList.Setup(UI_SortList.ESortType.AVATAR_ACCESSORIES, false);
                    accessoryMode._sortBult = true;
                }

                if ( !_accessoriesBuilt )
                {
                    SYBEVAN.instance.StartCoroutine( BuildList_Accessories() );
                    _accessoriesBuilt = true;
                }
            }
            else if (_desiredTab == Tab.DenItems)
            {
                if (!denItemMode._sortBult)
                {
                    denItemMode.sortList.Setup(UI_SortList.ESortType.DEN_ACCESSORIES, false);
                    denItemMode._sortBult = true;
                }

                if ( !_denItemsBuilt )
                {
                    SYBEVAN.instance.StartCoroutine( BuildList_DenItems() );
                    _denItemsBuilt = true;
                }
            }

            _currentTab = _desiredTab;
        }
        
		
		// Applied every frame rather than on change, so the groups, tab graphics and sort lists
		// always match _currentTab.
		SharedUtils.SetActiveUI( groupAccessories, ( _currentTab == Tab.Accessories ) );
		SharedUtils.SetActiveUI( tabAccessories, ( _currentTab == Tab.Accessories ) );
		SharedUtils.SetActiveUI( tabAccessoriesOff, !( _currentTab == Tab.Accessories ) );
		
		SharedUtils.SetActiveUI( groupDenItems, ( _currentTab == Tab.DenItems ) );
		SharedUtils.SetActiveUI( tabDenItems, ( _currentTab == Tab.DenItems ) );
		SharedUtils.SetActiveUI( tabDenItemsOff, !( _currentTab == Tab.DenItems ) );

        SharedUtils.SetActiveUI( denItemMode.sortList.gameObject, ( _currentTab == Tab.DenItems ) );
        SharedUtils.SetActiveUI( accessoryMode.sortList.gameObject, ( _currentTab == Tab.Accessories ) );

        // Exactly one trade list is visible: the edit list in Edit mode, the request list in
        // Request mode.
        SharedUtils.SetActiveUI( myTradeList.gameObject, mode == Mode.Edit );
        SharedUtils.SetActiveUI( myTradeRequestList.gameObject, mode == Mode.Request );
    }



    protected override void OnOpen()
    {
        base.OnOpen();

        _accessoriesBuilt = false;
        _denItemsBuilt = false;
        // Together with the cleared flags, this makes the next MUpdate treat the accessories tab
        // as newly selected and rebuild its list.
        _currentTab = Tab.None;

        if (UI_AvatarCustomizer.instance != null)
        {
            UI_AvatarCustomizer.instance.tradeWindowOpening = false;
        }

        // Paired with the unsubscribe in OnClose so the handler is not added twice across repeated
        // opens.
        UI_SortList.SortItems += On_SortItems;       

        if (UI_AvatarCustomizer.instance != null)
		{
			UI_AvatarCustomizer.instance.ToggleTradeWindow(false);
            
            if ( UI_AvatarViewer.instance != null )
            {
                UI_AvatarViewer.instance.MoveToCenter();
            }
		}

        if ( UI_BuddyCard.instance != null )
        {
            UI_BuddyCard.instance.ToggleVisibility(false);
            // The player camera is turned off while the buddy card is hidden; OnClose turns it
            // back on under the same condition.
            PlayerCamera.instance.cachedCamera.enabled = false;
        }

        // Selects the accessories tab as the starting tab; the build happens in the next MUpdate.
        TabClicked_Accessories();

		// For Networked Discipline
		MessageDispatcher.AddListener( "Network.fd", OnDisciplined );

    }
	
	
    protected override void OnClose()
    {
        base.OnClose();

        UI_SortList.SortItems -= On_SortItems;

        if (UI_AvatarCustomizer.instance != null)
        {
            UI_AvatarCustomizer.instance.ToggleTradeWindow(true);
            
            if ( UI_AvatarViewer.instance != null )
            {
                UI_AvatarViewer.instance.MoveToTopRight();
            }
        }

        if ( UI_BuddyCard.instance != null )
        {
            UI_BuddyCard.instance.ToggleVisibility(true);
            PlayerCamera.instance.cachedCamera.enabled = true;
        }            
		
		// For Networked Discipline
		MessageDispatcher.RemoveListener( "Network.fd", OnDisciplined );
    }




    public void SetMode(Mode inMode)
    {
        // Only hideThese changes here; the lists read it when they are built, so a mode set after
        // a build takes effect on the next open.
        mode = inMode;

        switch (mode)
        {
            case Mode.Edit:
                // In Edit mode, items already in the user's trade list are hidden so they cannot
                // be offered twice.
                hideThese = UserInfo.Me.User.tradeItems;
                break;
            case Mode.Request:
                hideThese = null;
                break;
        }
    }


	/// <summary>
	/// Closes the window when the discipline message reports id "fg" as turned off; other ids are
	/// ignored. The casts throw if the message is not a DictionaryMessage or its values have other
	/// types.
	/// </summary>
	void OnDisciplined( IMessage inMsg )
	{
		DictionaryMessage dMsg = (DictionaryMessage)inMsg;
		string id = (string)dMsg[ "disciplineId" ];
		bool isOn = (bool)dMsg[ "isOn" ];
		switch ( id )
		{
			case "fg" :
				if ( !isOn )
				{
					Close();
				}
				break;
		}
	}
	
	
	public void TabClicked_Accessories()
    {
        // Only records the request; MUpdate builds and shows the tab on its next run.
        this._desiredTab = Tab.Accessories;
        SingletonManagerBase<AudioManager>.instance.PlaySound("1941", default(Vector3), null, 0f, true, null, null, true);

    }

    public void TabClicked_DenItems()
    {
        this._desiredTab = Tab.DenItems;
        SingletonManagerBase<AudioManager>.instance.PlaySound("1941", default(Vector3), null, 0f, true, null, null, true);
    }



    /// <summary>
    /// Destroys the previous den entries, then creates one entry per den accessory that is not
    /// hidden and whose def is a DenAccessoryDef. It yields one frame so new children exist before
    /// the table is repositioned, then waits 0.1 seconds before resetting the scroll view to the
    /// laid-out content.
    /// </summary>
    public IEnumerator BuildList_DenItems()
    {
        for (int i = 0 ; i < _denItems.Count ; ++i)
        {
            // Unity's overloaded bool is false for entries already destroyed, which are skipped.
            if ( _denItems[i] )
            {
                Destroy( _denItems[i].gameObject );
                _denItems[i] = null;
            }
        }

        _denItems.Clear();


        for (int i = 0; i < UserInfo.Me.User.denAccessories.Count; i++)
        {
            DenAccessoryInfo denAccessoryInfo = UserInfo.Me.User.denAccessories[i];

            if (hideThese != null)
            {
                int tradeItemIndex;
                // The loop ends early only on a match, so tradeItemIndex below Count means the
                // item is hidden. Example: a DenAccessory trade item with invIndex 5 hides the den
                // item with invIndex 5, but an AvatarAccessory trade item with invIndex 5 does
                // not.
                for (tradeItemIndex = 0; tradeItemIndex < hideThese.Count; tradeItemIndex++)
                {
                    if (hideThese[tradeItemIndex].type == TradeItemType.DenAccessory && hideThese[tradeItemIndex].invIndex == denAccessoryInfo.invIndex)
                    {
                        break;
                    }
                }

                if (tradeItemIndex < hideThese.Count)
                {
                    continue;
                }
            }

            DenAccessoryDef denAccessoryDef = denAccessoryInfo.def as DenAccessoryDef;

            if (denAccessoryDef != null)
            {
                // i is the position in the user's den accessory list, passed so CreateItem need
                // not search for it.
                CreateTradeItem(denAccessoryInfo, UI_Trade_Item.Mode.None, i);
            }
        }

        yield return 0;

        denItemMode.grid.repositionNow = true;

        yield return new WaitForSeconds(0.1f);

        denItemMode.scrollView.ResetPosition();

        Dbg.LogError("Den Scroll Reset");
    }




    /// <summary>
    /// Same rebuild as BuildList_DenItems, applied to avatar accessories and the accessory tab's
    /// grid and scroll view.
    /// </summary>
    public IEnumerator BuildList_Accessories()
    {
        for ( int i = 0 ; i < _avatarAccessories.Count; ++i )
        {
            if ( _avatarAccessories[i] )
            {
                Destroy (_avatarAccessories[i].gameObject);
                _avatarAccessories[i] = null;
            }
        }

        _avatarAccessories.Clear();

        for (int i = 0; i < UserInfo.Me.User.avatarAccessories.Count; i++)
        {
            AvatarAccessoryInfo accessoryInfo = UserInfo.Me.User.avatarAccessories[i];


			if ( hideThese != null )
			{
				int tradeItemIndex;
				for ( tradeItemIndex = 0 ; tradeItemIndex < hideThese.Count ; tradeItemIndex++ )
				{
					// Both type and invIndex must match, since avatar and den items can share an
					// invIndex.
					if ( hideThese[tradeItemIndex].type == TradeItemType.AvatarAccessory  && hideThese[tradeItemIndex].invIndex == accessoryInfo.invIndex )
					{
						break;
					}
				}

				if ( tradeItemIndex < hideThese.Count )
				{
					continue;
				}
			}

            AvatarAccessoryDef accessoryDef = accessoryInfo.def as AvatarAccessoryDef;

            if (accessoryDef != null)
            {
                CreateTradeItem(accessoryInfo, UI_Trade_Item.Mode.None, i);
            }
        }


        yield return 0;
        
        accessoryMode.grid.repositionNow = true;

        yield return new WaitForSeconds(0.1f);

        Dbg.LogError("Accessory Scroll Reset");
        accessoryMode.scrollView.ResetPosition();

    }

    /// <summary>
    /// Creates one inventory entry under the grid for its type and records it in that type's list,
    /// so later rebuilds and sort passes can find it.
    /// </summary>
    UI_Trade_Item CreateItem( PurchasedItemInfo inInfo, TradeItemType inTradeType, UI_Trade_Item.Mode inMode, int inIndex = -1 )
    {
        UI_Trade_Item item = SharedUtils.Instantiate( tradeItemPrefab );

        if (inTradeType == TradeItemType.AvatarAccessory)
        {
            item.transform.parent = accessoryMode.grid.transform;
            _avatarAccessories.Add( item );
        }
        else
        {
            item.transform.parent = denItemMode.grid.transform;
            _denItems.Add( item );
        }

        // Resetting the local transform after reparenting gives the entry a neutral placement that
        // the table's reposition then lays out.
        item.transform.localPosition = SharedUtils.Zero;
        item.transform.localScale = SharedUtils.One;
        item.transform.localRotation = SharedUtils.Identity;

		item.mode = inMode;
        // Clicking the entry calls OnItemSelected, which tries to move it into the trade list.
        item.SetListener( OnItemSelected );
        // The entry holds a TradeItem built from the inventory record; removal and trade list
        // handling later read its type and invIndex.
        item.SetAssigned( TradeItem.CreateFromInfo(inInfo ) );


        int index = inIndex;

        if (index < 0)
        {
            if (inTradeType == TradeItemType.AvatarAccessory)
            {
                index = UserInfo.Me.User.avatarAccessories.FindIndex ( ( AvatarAccessoryInfo i ) => { return i == inInfo; } );
            }
            else
            {
                index = UserInfo.Me.User.denAccessories.FindIndex ( ( DenAccessoryInfo i ) => { return i == inInfo; } );
            }
        }

        return item;
    }

    /// <summary>
    /// Chooses the list by the record's runtime type; a record that is neither an avatar nor a den
    /// accessory creates nothing.
    /// </summary>
    void CreateTradeItem( PurchasedItemInfo inInfo, UI_Trade_Item.Mode inMode, int inIndex = -1 )
    {
        if (inInfo is AvatarAccessoryInfo)
        {
            CreateItem(inInfo, TradeItemType.AvatarAccessory, inMode, inIndex);
        }
        else if (inInfo is DenAccessoryInfo)
        {
            CreateItem(inInfo, TradeItemType.DenAccessory, inMode, inIndex);
        }
    }




    /// <summary>
    /// Filters the current tab's entries by the selected sort tag. SortButtons and sortIDs are
    /// treated as parallel lists: if the selected button is at position 2, sortIDs[2] is the tag.
    /// An entry stays visible only if its def's sortTags contains that tag.
    /// </summary>
    void On_SortItems()
    {
        string selectedTag = string.Empty;

        if (_currentTab == Tab.Accessories)
        {   
            for (int i = 0; i < accessoryMode.sortList.SortButtons.Count; i++)
            {
                
                if (accessoryMode.sortList.SortButtons[i] == accessoryMode.sortList.selectedButton)
                {
                    selectedTag = accessoryMode.sortList.sortIDs[i];
                    break;
                }
            }
        }
        else if (_currentTab == Tab.DenItems)
        {            
            for (int i = 0; i < denItemMode.sortList.SortButtons.Count; i++)
            {
                
                if (denItemMode.sortList.SortButtons[i] == denItemMode.sortList.selectedButton)
                {
                    selectedTag = denItemMode.sortList.sortIDs[i];
                    break;
                }
            }
        }
        
        // With _currentTab at None neither case runs, so a sort event before the first tab is
        // applied changes nothing.
        switch( _currentTab )
        {
            case Tab.Accessories:
                for (int i = 0; i < _avatarAccessories.Count; i++)
                {
                    // Skips destroyed entries, which Unity reports as null.
                    if (_avatarAccessories[i] == null)
                    {
                        continue;
                    }
                    
                    // The def is looked up again by defID to read its sortTags.
                    AvatarAccessoryDef accessory = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID( _avatarAccessories[i].def.defID, true );
                    bool visible = false;   

                    for( int j = 0 ; j < accessory.sortTags.Count ; j++ )
                    {
                        if( accessory.sortTags[j] == selectedTag )
                        {
                            visible = true;
                            break;
                        }
                    }
                    
                    SharedUtils.SetActiveUI (_avatarAccessories[i].gameObject, visible);                    
                }
                
                // After visibility changes, the table is laid out again and the scroll view
                // returns to its start.
                accessoryMode.grid.repositionNow = true;
                accessoryMode.scrollView.ResetPosition();
                break;
            case Tab.DenItems:
                for (int i = 0; i < _denItems.Count; i++)
                {
                    if (_denItems[i] == null)
                    {
                        continue;
                    }
                    
                    DenAccessoryDef accessory = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID( _denItems[i].def.defID, true );
                    bool visible = false;   

                    for( int j = 0 ; j < accessory.sortTags.Count ; j++ )
                    {
                        if( accessory.sortTags[j] == selectedTag )
                        {
                            visible = true;
                            break;
                        }
                    }
                    
                    SharedUtils.SetActiveUI (_denItems[i].gameObject, visible);
                }       

                denItemMode.grid.repositionNow = true;
                denItemMode.scrollView.ResetPosition();
                break;
        }
        
    }




	/// <summary>
	/// Clicking an inventory item moves it into the current trade list. The entry is removed only
	/// when the add succeeds.
	/// </summary>
	public void OnItemSelected( UI_Trade_Item inItem )
	{
        
        // The entry holds only a TradeItem, so the inventory record is looked up again by invIndex
        // from the user's data.
        PurchasedItemInfo itemInfo = null;
        if (inItem.item.type == TradeItemType.AvatarAccessory )
        {
            itemInfo = UserInfo.Me.User.GetAvatarAccessoryByInvIndex( inItem.item.invIndex );
        }
        else
        {
            itemInfo = UserInfo.Me.User.GetDenAccessoryByInvIndex( inItem.item.invIndex );
        }
        if ( AddItemToTradeList(itemInfo) )
        {
            RemoveItem(inItem);
        }
	}


    /// <summary>
    /// Adds an accessory entry back to the inventory tab without a list position, then relays out
    /// the grid and plays a sound. The entry is not checked against hideThese or the current sort
    /// tag.
    /// </summary>
    public void AddItem( AvatarAccessoryInfo inItem )
    {
        CreateTradeItem(inItem, UI_Trade_Item.Mode.None);
        accessoryMode.grid.repositionNow = true;
        SingletonManagerBase<AudioManager>.instance.PlaySound("17959", default(Vector3), null, 0f, true, null, null, true);
    }




    /// <summary>
    /// Den item counterpart of the accessory AddItem, using the den grid.
    /// </summary>
    public void AddItem( DenAccessoryInfo inItem )
    {
        CreateTradeItem(inItem, UI_Trade_Item.Mode.None); 
        denItemMode.grid.repositionNow = true;
        SingletonManagerBase<AudioManager>.instance.PlaySound("17959", default(Vector3), null, 0f, true, null, null, true);
    }



    /// <summary>
    /// Destroy is deferred to the end of the frame, so inItem.item can still be read afterwards to
    /// choose which list and grid to update.
    /// </summary>
    public void RemoveItem( UI_Trade_Item inItem )
    {        
        Destroy(inItem.gameObject);

        if (inItem.item.type == TradeItemType.AvatarAccessory )
        {
            _avatarAccessories.Remove(inItem);
            accessoryMode.grid.repositionNow = true;
        }
        else
        {
            _denItems.Remove(inItem);
            denItemMode.grid.repositionNow = true;
        }
        SingletonManagerBase<AudioManager>.instance.PlaySound("17960", default(Vector3), null, 0f, true, null, null, true);      
    }


    public void AddItemFromTradeList( UI_Trade_Item inTradeItem )
    {
    }




    /// <summary>
    /// Same move as OnItemSelected, but returns whether the trade list accepted the item; the
    /// inventory entry is removed only on success.
    /// </summary>
    public bool AddItemToTradeList( UI_Trade_Item inTradeItem )
    {
        PurchasedItemInfo itemInfo = null;
        if (inTradeItem.item.type == TradeItemType.AvatarAccessory )
        {
            itemInfo = UserInfo.Me.User.GetAvatarAccessoryByInvIndex( inTradeItem.item.invIndex );
        }
        else
        {
            itemInfo = UserInfo.Me.User.GetDenAccessoryByInvIndex( inTradeItem.item.invIndex );
        }

        if ( AddItemToTradeList(itemInfo) )
        {
            RemoveItem(inTradeItem);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Forwards to the edit list or the request list by mode; both receive the item in Edit item
    /// mode.
    /// </summary>
    public bool AddItemToTradeList( PurchasedItemInfo inItem )
    {   
        if (mode == Mode.Edit)
        {
            return myTradeList.AddTradeItem(inItem, UI_Trade_Item.Mode.Edit);
        }
        else
        {
            return myTradeRequestList.AddTradeItem(inItem, UI_Trade_Item.Mode.Edit);
        }
    }

    /// <summary>
    /// Removes an entry from whichever trade list the current mode shows.
    /// </summary>
    public void RemoveItemFromTradeList( UI_Trade_Item inTradeItem )
    {
        if (mode == Mode.Edit)
        {
            myTradeList.RemoveItem( inTradeItem );
        }
        else
        {
            myTradeRequestList.RemoveItem( inTradeItem );
        }
    }
}
