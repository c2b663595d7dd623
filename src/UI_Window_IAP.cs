/*
 * Lists in-app purchase bundles. The static Open merges the requested IAP IDs with a configured
 * master list, drops entries whose calendar is unavailable, and flags the ones that include an
 * avatar the user has unlocked. It then builds one button per ID once the bundled window opens.
 * Opening closes the currency and store item popups and may queue a notification popup on
 * completion; the static instance is set on open and cleared on close.
 */
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_IAP : UIWindow 
{
    public static UI_Window_IAP instance = null;
    [System.Serializable]
    public class Info
    {
        public string price;
        public string name;
        public Texture texture;
        public Texture textureDetail;
        public List<string> includedItems = new List<string>();
    }
    
    [Header("DetailWindow")]
    public UI_Window_IAP_Details windowIAPDetails;

    [Header("Bundles")]
    public UIGrid grid;
    public UIScrollView scroll;
    public UI_Btn_IAP iapItemPrefab;

    public bool oneItemOnly;

    public GameObject groupShop;

    /// <summary>
    /// Changes the caller's list: unavailable IDs are removed and the rest of the master list is
    /// appended. For example, requested [B] with master [A, B, C] gives [B, A, C], so requested
    /// bundles come first.
    /// </summary>
    public static void Open (List<string> inIAPDefIds)
    {
        System.Action<UIWindow> OpenCallBack = delegate(UIWindow window) 
        {
            UI_Window_IAP _window = WindowManager.GetWindow("UI_Window_IAP") as UI_Window_IAP;
            
            ListDef ld = ChartDataObject<ListDef, ListChartData>.GetDefWithDefID("26447");
            List<string> _refs = new List<string>(ld.refs);
            
            // Walks backward so that RemoveAt does not shift entries still to be visited.
            for (int i = _refs.Count - 1; i >= 0; i--)
            {
				IAPDef thisDef = ChartDataObject<IAPDef, IAPChartData>.GetDefWithDefID(_refs[i]);
				CalendarDef calendarDef = null;
				// A def with no calendar, or with -1, is kept; only a calendar that exists and is
				// not available causes removal.
				if (thisDef != null && thisDef.calendarRef != null && thisDef.calendarRef != "-1")
				{
					calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(thisDef.calendarRef);
				}

				if (calendarDef != null && !calendarDef.isAvailable)
				{
					_refs.RemoveAt(i);
				}
            }
			
			//Also remove calendar def from inIAPDefIds. 
			for (int i = inIAPDefIds.Count - 1; i >= 0; i--)
			{
				IAPDef thisDef = ChartDataObject<IAPDef, IAPChartData>.GetDefWithDefID(inIAPDefIds[i]);
				CalendarDef calendarDef = null;
				if (thisDef != null && thisDef.calendarRef != null && thisDef.calendarRef != "-1")
				{
					calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(thisDef.calendarRef);
				}

				if (calendarDef != null && !calendarDef.isAvailable)
				{
					inIAPDefIds.RemoveAt (i);
				}
			}
            
            // Removes the requested IDs from the master copy so each ID appears once in the final
            // list.
            for (int i = inIAPDefIds.Count - 1; i >= 0; i--)
            {
                _refs.Remove(inIAPDefIds[i]);
            }
            
            inIAPDefIds.AddRange(_refs);
            
            List<bool> ownsContentForIAP = new List<bool>();
            
            // Padded to one flag per ID, so index i matches inIAPDefIds[i] when both are passed to
            // BuildIAPItems.
            while (ownsContentForIAP.Count < inIAPDefIds.Count)
            {
                ownsContentForIAP.Add(false);
            }

            for (int i = 0; i < inIAPDefIds.Count; i++)
            {
				IAPDef thisIAPDef = ChartDataObject<IAPDef, IAPChartData>.GetDefWithDefID(inIAPDefIds[i]);
				// An ID with no IAPDef keeps a false flag; BuildIAPItems logs it.
				if (thisIAPDef == null)
				{
					continue;
				}
				for (int bundlePackIterator = 0; bundlePackIterator < thisIAPDef.bundlePackRefArray.Count; bundlePackIterator++)
				{
					BundlePackDef thisBundlePackDef = ChartDataObject<BundlePackDef, BundlePackChartData>.GetDefWithDefID(thisIAPDef.bundlePackRefArray[bundlePackIterator]);
					if (thisBundlePackDef.avatars != null)
					{
						foreach (string avatarDefId in thisBundlePackDef.avatars)
						{
							// The break ends only this pack's avatar scan; once set, the flag
							// stays true.
							if (UserInfo.Me.UnlockedAvatarDefIds.Contains(avatarDefId))
							{
								ownsContentForIAP[i] = true;
								break;
							}
						}
					}
				}
            }
            _window.BuildIAPItems(inIAPDefIds, ownsContentForIAP);
        };
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_IAP", OpenCallBack));
    }
    
    protected override void OnOpen()
    {
        base.OnOpen();
        instance = this;
        WindowManager.CloseWindow("UI_Popup_Currency");
        WindowManager.CloseWindow("UI_Popup_StoreItem");

		UI_HUD.instance.Loading (false);
	}

	protected override void OnOpenComplete() 
	{
		base.OnOpenComplete ();

        ShowIAPNotificationIfNeverSeen();
    }

    private void ShowIAPNotificationIfNeverSeen()
    {
        // Bit 5 of the user var; the popup is queued only when the bit is clear and the server is
        // not in fake mode.
        bool isNotificationResetForKIX = UserInfo.Me.GetUserVarBit("20515", 5);

        if (!NetworkManager.IsFakeServerMode && !isNotificationResetForKIX)
        {
            WindowManager.QueuePopup("UI_Popup_IAPNotification");
        }
    }

    protected override void OnClose() 
    {
        base.OnClose();        
        // Cleared so the static reference is null while the window is closed.
        instance = null;
        if (UI_Window_AvatarCreate.instance != null || instance != null)
		{
            //Open currency bar
            WindowManager.OpenWindow("UI_Popup_Currency", null);
        }
    }

    private void BuildIAPItems(List<string> inIAPDefIds, List<bool> inOwnsAvatar)
	{
        ClearItems();

        // When this global flag is false, the grid is left empty after clearing.
        bool isIAPUnlocked = GlobalChartData.GetBoolWithDefID ("22147", false);
        if (!isIAPUnlocked) {
            return;
        }

        for (int i = 0; i < inIAPDefIds.Count; i++) 
        {
            IAPDef def = ChartDataObject<IAPDef, IAPChartData>.GetDefWithDefID(inIAPDefIds[i]);
            if (def != null)
            {
                UI_Btn_IAP iapItem = SharedUtils.Instance(iapItemPrefab) as UI_Btn_IAP;
                iapItem.transform.parent = grid.transform;
                iapItem.transform.localScale = SharedUtils.One;
                iapItem.transform.localPosition = SharedUtils.Zero;
                iapItem.name = def.defName;
                // inOwnsAvatar is indexed in step with inIAPDefIds, as built in Open.
                iapItem.Setup(def, inOwnsAvatar[i]);

                
            }
            else
            {
                Dbg.LogError("IAPDef is null for ID: " + inIAPDefIds[i]);
            }
        }
        
        grid.repositionNow = true;
    }

    private void ClearItems()
    {
        // Unity defers Destroy, so childCount stays the same while this loop runs.
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Transform child = grid.transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    public void OpenBundleDetailWindow(IAPDef inIAPDef)
    {
        // The details window opens first, and then its setup runs as a coroutine on SYBEVAN's
        // instance.
        windowIAPDetails.Open(false);
        SYBEVAN.instance.StartCoroutine(windowIAPDetails.Setup(inIAPDef));
    }
}
