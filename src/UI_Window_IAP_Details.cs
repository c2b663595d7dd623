/*
 * Shows the details of one purchasable bundle and runs its purchase. Setup fills the name and
 * price labels, starts the image download and rebuilds one row per included item from each bundle
 * pack. It then waits for the end of the frame to lay out the table and size the background.
 * Buying first opens the parent access challenge. ParentChallengeSuccess_Purchase then shows the
 * purchase overlay, listens for "OnIAP" and asks IAPManager to buy the item. OnPurchaseResponse
 * stops listening, closes other windows on success and raises the user's local limits using the
 * _purchasableDef that Setup stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Window_IAP_Details : FENSANOR.NGUI.UIWindow
{
    /// <summary>
    /// Overlay shown while a purchase is pending; only LoadingPurchase toggles it.
    /// </summary>
    public GameObject	    groupLoadingPurchase;
    public UITexture 	    texture;
    /// <summary>
    /// Spinner shown from Setup until the image download callback fires.
    /// </summary>
    public GameObject	    groupLoadingTexture;
    public UITable          gridBundleDetails;
    public UI_Btn_IAP_Included_Item templateIncludedItem;
    public UILabel          labelPrice;
    public UILabel          labelName;
    /// <summary>
    /// Background whose height Setup sets to the table content height plus 80.
    /// </summary>
    public UITexture        textureIncludedItemsBG;

    /// <summary>
    /// Kept so OnPurchaseSuccessful can walk the same bundle packs that were displayed.
    /// </summary>
    private IAPDef          _purchasableDef;
    /// <summary>
    /// Passed to IAPManager; if the def has no purchaseable item, it keeps whatever an earlier
    /// Setup stored.
    /// </summary>
    private PurchasableItem _purchasableItem;

    protected override void OnOpen()
    {
        base.OnOpen();
        // Clears any purchase overlay left on from an earlier purchase that never got a response.
        LoadingPurchase(false);
    }

    protected override void OnClose()
    {
        base.OnClose();
        LoadingPurchase(false);
        // Drops the detail image reference on close; the next Setup assigns a fresh one.
        texture.mainTexture = null;
    }

    public override  void MOnDestroy()
    {
        base.MOnDestroy();
        textureIncludedItemsBG.mainTexture = null;
    }

    // Buttons
    public void BtnClicked_BuyBundle()
    {
        // Opens the access challenge with this window passed along; nothing is bought in this
        // method.
        UI_Window_ParentChallenge.Open(UI_Window_ParentChallenge.EChallengeType.ACCESS, this);
    }

    public void ParentChallengeSuccess_Purchase()
    {
        LoadingPurchase (true);
        
        // The listener is added before Purchase, so a response raised during the call is still
        // caught; OnPurchaseResponse removes it again.
        MessageDispatcher.AddListener("OnIAP", OnPurchaseResponse);
        SingletonManagerBase<IAPManager>.instance.Purchase(_purchasableItem);
    }

    /// <summary>
    /// An iterator, so it must run as a coroutine; none of its body runs until it is first
    /// advanced.
    /// </summary>
    public IEnumerator Setup (IAPDef inDef)
    {
        PurchasableItem purchasable = inDef.purchaseableItem;
        // When null, the labels keep their previous text.
        if ( purchasable != null )
        {
            _purchasableItem = purchasable;
            labelName.text = LocalizationChartData.GetString ( inDef.localizedNameID );
            string buy = LocalizationChartData.GetString("2562");
            labelPrice.text = buy + " " + purchasable.localizedPriceString;
        }
        else
        {
            Dbg.LogError("Itunes Purchaseable is null!");
        }

        _purchasableDef = inDef;

        // Turned on before the image request; OnTextureDownloaded turns it off.
        Loading(true);

        SharedUtils.SetIconUsingImageDefID(inDef.detailsImageRef, texture, SharedUtils.EImageQuality.HQ, OnTextureDownloaded);

        // Old rows are removed first, so calling Setup again does not stack rows.
        ClearIncludedList();

        for (int i = 0; i < inDef.bundlePackRefArray.Count; ++i)
        {
            string bundlePackID = inDef.bundlePackRefArray[i];

            BundlePackDef bundlePackDef = ChartDataObject<BundlePackDef, BundlePackChartData>.GetDefWithDefID( bundlePackID );
            // Unknown pack IDs are skipped without any row.
            if( bundlePackDef != null )
            {
                // These flags are only used to choose between the plain and bonus gem rows.
                bool    _hasAvatar = bundlePackDef.avatars.Count > 0;
                bool    _hasDen = bundlePackDef.dens.Count > 0;
                bool    _hasAvatarAccessory = bundlePackDef.avatarAccessories.Count > 0;
                bool    _hasDenAccessory = bundlePackDef.denAccessories.Count > 0;
                bool    _hasGems = bundlePackDef.gems > 0;

                // Avatars
                for (int q = 0; q < bundlePackDef.avatars.Count; ++q)
                {
                    AvatarDef avDef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID( bundlePackDef.avatars[q] );
                    AddIncludedItem(LocalizationChartData.GetString(avDef.localizedNameID), avDef.iconDefID);
                }

                // Dens
                for (int q = 0; q < bundlePackDef.dens.Count; ++q)
                {
                    DenDef denDef = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID( bundlePackDef.dens[q] );
                    // Every den row uses the same fixed image ID instead of an icon from the den
                    // def.
                    AddIncludedItem(LocalizationChartData.GetString(denDef.localizedNameID), "21572" );
                }

                // Avatar clothing
                if ( bundlePackDef.avatarAccessories.Count > 0 )
                {
                    // Avatar translate accessoryRefArray to include detailed list
                    List<AvatarAccessorySetDef> setDefList = new List<AvatarAccessorySetDef>();
                    List<AvatarAccessoryDef> detailedAccessoryList = new List<AvatarAccessoryDef>();

                    for (int q = 0; q < bundlePackDef.avatarAccessories.Count; ++q)
                    {
                        // AvatarAccessory belongs to a set 
                        AvatarAccessoryDef avAccDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID( bundlePackDef.avatarAccessories[q] );

                        AvatarAccessorySetDef setDef = avAccDef.BelongsToSetDef;
                        AvatarAccessoryDef includedAccessory = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID( bundlePackDef.avatarAccessories[q] );

                        detailedAccessoryList.Add(includedAccessory);

                        // Each set is added only once, however many of its accessories the pack
                        // has.
                        if ( !setDefList.Contains( setDef) )
                            setDefList.Add( setDef );
                    }

                    // Go through each set and get its accessories
                    List<string> setAccessoryList = new List<string>();

                    for ( int s = 0; s < setDefList.Count; ++s )
                    {
                        // The same list instance is cleared and refilled for each set.
                        setAccessoryList.Clear();
                        for (int q = 0; q < detailedAccessoryList.Count; ++q)
                        {
                            // Scans all accessories for each set, matching on BelongsToSetDef.
                            if ( detailedAccessoryList[q].BelongsToSetDef == setDefList[s] )
                                setAccessoryList.Add(LocalizationChartData.GetString(detailedAccessoryList[q].localizedNameID));
                        }

                        AddIncludedItem( LocalizationChartData.GetString( setDefList[s].localizedNameID), setDefList[s].iconDefID, false, setAccessoryList );
                    }

                }

                // Den accessories
                if ( bundlePackDef.denAccessories.Count > 0 )
                {
                    // Den accessories don't have sets. But we need a list.
                    List<string> detailedDenItemList = new List<string>();

                    for (int q = 0; q < bundlePackDef.denAccessories.Count; ++q)
                    {
                        DenAccessoryDef includedDenAccessory = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID( bundlePackDef.denAccessories[q] );
                        detailedDenItemList.Add(LocalizationChartData.GetString(includedDenAccessory.localizedNameID));
                    }

                    // All den accessories collapse into a single row with a fixed title and image.
                    AddIncludedItem(LocalizationChartData.GetString("21860"), "21574", false, detailedDenItemList);
                }

                // E-books
                for (int q = 0; q < bundlePackDef.eBooks.Count; ++q)
                {
                    EBookDef bookDef = ChartDataObject<EBookDef, EBookChartData>.GetDefWithDefID( bundlePackDef.eBooks[q] );
                    AddIncludedItem (LocalizationChartData.GetString(bookDef.localizedNameID), "18174");
                }

                // Gems
                if ( bundlePackDef.gems > 0 )
                {
                    // E-books do not count. A pack with 500 gems and an e-book gets the plain gem
                    // label; 500 gems plus an avatar gets the bonus label and a bonus row.
                    bool isBonus = _hasAvatar || _hasAvatarAccessory || _hasDen || _hasDenAccessory;

                    string gemDisplay = null;
                    string formattedNumber = SharedUtils.FormatNumber(bundlePackDef.gems);
                    if (isBonus)
                    {
                        gemDisplay = formattedNumber + " " + LocalizationChartData.GetString("22009"); // bonus gems;
                    }
                    else
                    {
                        gemDisplay = formattedNumber + " " + LocalizationChartData.GetString("20462"); // gems;
                    }

                    AddIncludedItem(gemDisplay, "21573", isBonus);
                }
            }
        }

        // Waiting lets the new rows and the deferred destruction of old ones settle before
        // Reposition measures the table.
        yield return new WaitForEndOfFrame();
        gridBundleDetails.Reposition();
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gridBundleDetails.transform);
        // Example: content 420 units tall gives a background 500 tall.
        textureIncludedItemsBG.height = Mathf.RoundToInt(bounds.size.y + 80);
    }

    void OnTextureDownloaded()
    {
        Loading( false );
    }

    void AddIncludedItem(string inLocalizedName, string imageDefId, bool isGemBonus = false, List<string> inItemList = null)
    {
        // Clones the template under the table, resetting scale and position so that Reposition
        // alone places it.
        UI_Btn_IAP_Included_Item newObj = SharedUtils.Instance(templateIncludedItem) as UI_Btn_IAP_Included_Item;
        newObj.transform.parent  = gridBundleDetails.transform;
        newObj.transform.localScale = SharedUtils.One;
        newObj.transform.localPosition = SharedUtils.Zero;

        newObj.Setup(inLocalizedName, imageDefId, isGemBonus, inItemList);
    }

    void ClearIncludedList()
    {
        // Unity's Destroy is deferred to the end of the frame, so childCount and the indices stay
        // stable during this loop.
        for (int i = 0; i < gridBundleDetails.transform.childCount; ++i)
        {
            Transform childTform = gridBundleDetails.transform.GetChild(i);
            Destroy( childTform.gameObject ) ;
        }
    }

    void Loading( bool inValue )
    {
        SharedUtils.SetActiveUI( groupLoadingTexture, inValue );
    }
    void LoadingPurchase( bool inValue )
    {
        SharedUtils.SetActiveUI( groupLoadingPurchase, inValue );
    }

    void OnPurchaseResponse(IMessage inMsg)
    {
        Dbg.Log("IAP details purchase response");

        // Unsubscribes first, so a later "OnIAP" message from another purchase does not reach this
        // window.
        MessageDispatcher.RemoveListener("OnIAP", OnPurchaseResponse);

        DictionaryMessage msg = (DictionaryMessage)inMsg;
        // Unboxing casts: "success" must hold a bool, and "reason" must hold a boxed int that maps
        // to IAPFailureReason.
        bool success = (bool)msg["success"];
        IAPFailureReason reason = (IAPFailureReason)(int)msg["reason"];

        if (success)
        {
            Dbg.Log("IAP details purchase success");

            // UI's stay "open" when the app has gone into the background, so they don't appear when the app comes back. Force close them here to make sure everything animates out correctly. We have to force or else some of them would not be closed, due to being open long enough to be deemed "multi instance"
            WindowManager.CloseWindow("UI_Window_AvatarSwitch", true);
            WindowManager.CloseWindow("UI_Window_AvatarCreate", true);
            WindowManager.CloseWindow("UI_Popup_Currency", true);
            WindowManager.CloseWindow("UI_Window_CreateAName", true);
            WindowManager.CloseWindow("UI_Window_IAP", true); // From gem store click "get more"

            OnPurchaseSuccessful();
        }
        else
        {
            Dbg.Log("IAP details purchase failed");
            // Only a server verification failure shows a popup; other failures just hide the
            // overlay.
            if (reason == IAPFailureReason.SERVER_VERIFICATION)
            {
                WindowManager.QueuePopupOK(LocalizationChartData.GetString("21826"), string.Empty);	// Server Verification Failed
            }
        }

        // Runs on both success and failure, so the overlay never stays up after a response.
        LoadingPurchase (false);
    }

    void OnPurchaseSuccessful()
    {
        // Raises limits by the count in each pack. For example, 2 avatars and 3 den accessories
        // add 2 to MaxAvatars and 3 to MaxDenItems. Gems and e-books change no limit here.
        for (int i = 0; i < _purchasableDef.bundlePackRefArray.Count; ++i)
        {
            BundlePackDef bundlePackDef = ChartDataObject<BundlePackDef, BundlePackChartData>.GetDefWithDefID(_purchasableDef.bundlePackRefArray[i]);
            if (bundlePackDef != null)
            {
                UserInfo.Me.MaxAvatars += bundlePackDef.avatars.Count;
                UserInfo.Me.MaxDenRooms += bundlePackDef.dens.Count;
                UserInfo.Me.MaxClothingItems += bundlePackDef.avatarAccessories.Count;
                UserInfo.Me.MaxDenItems += bundlePackDef.denAccessories.Count;
            }
        }
    }
}
