/*
 * A shop window. Setup stores a list of purchasable item infos and a store def ID, shows the
 * store's localized name, and spawns one UI_ShopItem per info inside gridShop. Opening the window
 * disables the player camera, refreshes the currency labels and subscribes to "OnCurrencyUpdate";
 * closing undoes the camera change and the subscription and clears assets. Disabling the window
 * destroys every spawned item, so Setup must run again for each showing.
 */
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Shop : UIWindow {
    /// <summary>
    /// Set in MAwake; the last shop to awaken becomes the instance.
    /// </summary>
    public static UI_Shop instance = null;

    public UILabel labelStoreName;

    public UILabel labelGems;
    public UILabel labelSapphires;
    
    public UI_ShopItem shopItemPrefab;
    
    public UIGrid gridShop;
    public UIScrollView scrollView;

    private Camera m_mainCamera;

    private string _storeDefID;
    /// <summary>
    /// The public Setup replaces this with the caller's list reference instead of copying its
    /// items.
    /// </summary>
    private List<PurchasedItemInfo> _infos = new List<PurchasedItemInfo>();

    public GameObject groupLoading;

    #region Base

    public override void MAwake() {
        base.MAwake();
        instance = this;
    }
    
    private void ShowStore() {
        SpawnShopItems();
    }
    
    public void Setup( List<PurchasedItemInfo> inInfos, string inStoreChartDefID ) {
        _infos = inInfos;
        // The infos must be stored before the private Setup runs, because that Setup spawns items
        // from _infos.
        Setup(inStoreChartDefID);
    }

    private void Setup( string inStoreChartDefID ) {
        _storeDefID = inStoreChartDefID;

        StoreDef store = ChartDataObject<StoreDef, StoreChartData>.GetDefWithDefID(inStoreChartDefID);
        string name = LocalizationChartData.GetString(store.localizedNameID);
        labelStoreName.text = name;

        ShowStore();
    }

    private void SpawnShopItems() {
        for ( int i = 0; i < _infos.Count; i++ ) {
            var info = _infos[i];

            // Each item is parented to the grid with a reset local transform, so the grid alone
            // decides its placement.
            UI_ShopItem shopInvItmes = Instantiate(shopItemPrefab);
            shopInvItmes.transform.parent = gridShop.transform;
            shopInvItmes.transform.localPosition = SharedUtils.Zero;
            shopInvItmes.transform.localScale = SharedUtils.One;
            shopInvItmes.transform.localRotation = SharedUtils.Identity;

            // Set before Setup, because UI_ShopItem.Setup passes this scale to the inventory item
            // it creates.
            shopInvItmes.inventoryItemScale = 1f;
            shopInvItmes.Setup( _storeDefID, info );
        }
        // Asks the grid to lay out the new children, then resets the scroll view to match.
        gridShop.repositionNow = true;
        scrollView.ResetPosition();
    }
    
    public override void MOnDisable() {
        base.MOnDisable();
        
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for ( int i = 0; i < gridShop.transform.childCount; i++ ) {
            var child = gridShop.transform.GetChild(i);
            Destroy( child.gameObject );
        }
    }

    protected override void OnOpen() {
        base.OnOpen();
        // The player camera stays off while the shop is open; OnClose turns it back on.
        PlayerCamera.instance.cachedCamera.enabled = false;
        UpdateCurrency();

        if ( UI_HUD.instance != null ) {
            UI_HUD.instance.TweenIn();   
        }

        // Subscribed on open and removed in OnClose, so currency labels update only while the shop
        // is open.
        MessageDispatcher.AddListener( "OnCurrencyUpdate", OnCurrencyUpdate );
    }

    protected override void OnOpenComplete() {
        base.OnOpenComplete();

        if ( UI_HUD.instance != null ) {
            UI_HUD.instance.Loading( false );
        }
    }

    protected override void OnClose() {
        base.OnClose();
        PlayerCamera.instance.cachedCamera.enabled = true;
        UpdateCurrency();

        if ( UI_HUD.instance != null ) {
            UI_HUD.instance.TweenIn();
        }

        MessageDispatcher.RemoveListener( "OnCurrencyUpdate", OnCurrencyUpdate );
        // Assets are cleared after the camera and listener have been restored.
        SharedUtils.ClearAssets();
    }

    private void Loading( bool InValue ) {
        groupLoading.SetActiveUI( InValue );
    }

    #endregion

    #region Methods

    public void UpdateCurrency() {
        labelGems.text = SharedUtils.FormatNumber( UserInfo.Me.Gems );
        labelSapphires.text = SharedUtils.FormatNumber( UserInfo.Me.Sapphires );
    }

    #endregion

    #region event handlers

    private void OnCurrencyUpdate( IMessage inMsg ) {
        UpdateCurrency();
    }

    #endregion

}
