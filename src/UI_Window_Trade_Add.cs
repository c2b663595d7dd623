/*
 * Item picker window, opened through the static Open, for choosing one avatar accessory.
 * OpenBundled waits for the bundled window to load, then sets hideThese, starts both list builds
 * on the window and stores the callback. Selecting an accessory passes its inventory record to
 * that callback once and closes the window. The tab buttons only switch which group Update shows.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Trade_Add : FENSANOR.NGUI.UIWindow
{
    [System.Serializable]
    public class AccessoryMode
    {
        public UIGrid grid;
        public UIScrollView scrollView;
        public UI_AvatarAccessoryItem avatarAccessoryItemPrefab;
    }

    [System.Serializable]
    public class DenItemMode
    {
        public UIGrid grid;
        public UIScrollView scrollView;
        public UI_DenItem denItemPrefab;
    }

   

    /// <summary>
    /// Receives the inventory record of the chosen item.
    /// </summary>
    public delegate void ItemDelegate(PurchasedItemInfo inItem);

    public enum Tab
    {
        DenItems,
        Accessories
    }


    [SerializeField]
    AccessoryMode accessoryMode;
    [SerializeField]
    DenItemMode denItemMode;
   
    
    /// <summary>
    /// Defaults to DenItems, the first enum value, until OnOpen switches to Accessories.
    /// </summary>
    private Tab _selectedTab;
   
	public GameObject groupDenItems;
	public GameObject groupAccessories;
	

    public List<TradeItem> hideThese;
    ItemDelegate _callback;

    private List<UI_AvatarAccessoryItem> _avatarAccessories = new List<UI_AvatarAccessoryItem>();



    /// <summary>
    /// Group visibility is set every frame from _selectedTab, so the tab click handlers need only
    /// store the tab.
    /// </summary>
    public override void Update()
    {
        base.Update();

		SharedUtils.SetActiveUI( groupAccessories, ( _selectedTab == Tab.Accessories ) );
		SharedUtils.SetActiveUI( groupDenItems, ( _selectedTab == Tab.DenItems ) );
    }


    protected override void OnOpen()
    {
        Dbg.Log("Add Trade Item Window Opened");
        base.OnOpen();


        _selectedTab = Tab.Accessories;
    }


    public void TabClicked_Accessories()
    {
        _selectedTab = Tab.Accessories;
    }



    public void TabClicked_DenItems()
    {
        _selectedTab = Tab.DenItems;
    }


    IEnumerator SetIcon(AvatarAccessoryDef inDef, UI_AvatarAccessoryItem inAccessoryInfo)
    {
        inAccessoryInfo.icon.mainTexture = null;
        yield break;
    }

    public IEnumerator BuildList_DenItems()
    {
        UI_DenItem _item = SharedUtils.Instance(denItemMode.denItemPrefab) as UI_DenItem;
        _item.transform.parent = denItemMode.grid.transform;
        _item.transform.localPosition = SharedUtils.Zero;
        _item.transform.localScale = SharedUtils.One;
        _item.transform.localRotation = SharedUtils.Identity;

        yield break;
    }



    /// <summary>
    /// Destroys previous entries, then creates one per avatar accessory that is not hidden and has
    /// an AvatarAccessoryDef, and repositions the grid one frame later.
    /// </summary>
    public IEnumerator BuildList_Accessories()
    {
        Dbg.Log("BuildList_Accessories");
        for (int i = 0; i < _avatarAccessories.Count; i++)
        {
            if (_avatarAccessories[i])
            {
                Destroy(_avatarAccessories[i].gameObject);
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

					// Only invIndex is compared here, not type: a trade item of any type with
					// invIndex 3 hides the accessory with invIndex 3.
					if ( hideThese[tradeItemIndex].invIndex == accessoryInfo.invIndex )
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
                Dbg.Log("accessory: " + accessoryDef.defName);
                UI_AvatarAccessoryItem accessoryItemInfo = SharedUtils.Instance(accessoryMode.avatarAccessoryItemPrefab) as UI_AvatarAccessoryItem;
                // The entry is added to the list before Setup, so a later rebuild destroys it even
                // if Setup fails.
                _avatarAccessories.Add(accessoryItemInfo);

                accessoryItemInfo.transform.parent = accessoryMode.grid.transform;
                accessoryItemInfo.transform.localPosition = SharedUtils.Zero;
                accessoryItemInfo.transform.localScale = SharedUtils.One;
                accessoryItemInfo.transform.localRotation = SharedUtils.Identity;

                accessoryItemInfo.Setup(accessoryInfo);
            }
        }


        // Waiting one frame lets the new children exist before the grid lays them out.
        yield return 0;
        
        accessoryMode.grid.repositionNow = true;
    }




    /// <summary>
    /// The callback runs at most once, since it is cleared after use; the window closes whether or
    /// not a callback was set.
    /// </summary>
    public void OnAccessorySelected( UI_AvatarAccessoryItem inItem )
    {
        if (_callback != null)
        {
            _callback( inItem.AccessoryInfo );
            _callback = null;
        }

        Close();
    }




    /// <summary>
    /// A static method has no MonoBehaviour to host coroutines, so loading runs on SYBEVAN.instance
    /// and the caller does not wait for it.
    /// </summary>
    public static void Open(ItemDelegate inCallback, List<TradeItem> hideThese)
    {
        SYBEVAN.instance.StartCoroutine(OpenBundled(inCallback, hideThese));
    }




    /// <summary>
    /// Waits for the bundled window to load; the loader's delegate captures the loaded instance. If
    /// no window comes back, nothing is built and the callback is dropped.
    /// </summary>
    public static IEnumerator OpenBundled(ItemDelegate inCallback, List<TradeItem> hideThese)
    {
        UI_Window_Trade_Add window = null;
        yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Trade_Add", delegate(UIWindow loadedWindow)
                                                                                 {
            window = loadedWindow as UI_Window_Trade_Add;
        }));
        
        if (window)
        {
            // hideThese must be set before the builds start, because BuildList_Accessories reads
            // it before its first yield.
            window.hideThese = hideThese;
            // The builds run as coroutines on the window itself, so they stop if the window's
            // GameObject is deactivated.
            window.StartCoroutine( window.BuildList_Accessories() );
            window.StartCoroutine( window.BuildList_DenItems() );
            
            if (inCallback != null)
            {
                window._callback = inCallback;
            }
        }
    }
}
