/*
 * A single shop grid cell. Setup checks which kind of item the info holds (avatar accessory, den
 * accessory or den room item) and builds a Shop-mode UI_InventoryItem under this transform with
 * that item's four colour def IDs. Clicking opens the store item popup; once its instance exists,
 * it receives the store ID, the item info and the inventory item's current colours.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;
using Random = UnityEngine.Random;

[ManagedBehaviourManager("WindowManager")]
public class UI_ShopItem : ManagedBehaviour {
    private UI_InventoryItem _invItem;
    private PurchasedItemInfo _itemInfo;

    private string _storeDefID;

    public float inventoryItemScale = 1f;

    #region Base

    public void Setup( string inStoreDefID, PurchasedItemInfo inInfo ) {
        // The types are tried in order and the first match wins. An info of none of these types is
        // not set up and leaves _invItem unset.
        var avInfo = inInfo as AvatarAccessoryInfo;
        var drInfo = inInfo as DenAccessoryInfo;
        var drRoomInfo = inInfo as DenRoomItemInfo;
        if ( avInfo != null ) {
            Setup( inStoreDefID, avInfo, avInfo.color1DefID, avInfo.color2DefID, avInfo.color3DefID, avInfo.color4DefID );
        }
        else if ( drInfo != null ) {
            Setup( inStoreDefID, drInfo, drInfo.color1DefID, drInfo.color2DefID, drInfo.color3DefID, drInfo.color4DefID );
        }
        else if ( drRoomInfo != null ) {
            // Room items pass "-1" for all four colour def IDs.
            Setup( inStoreDefID, drRoomInfo, "-1", "-1", "-1", "-1" );
        }
    }

    private void Setup( string inStoreDefID, PurchasedItemInfo inInfo, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID ) {
        _storeDefID = inStoreDefID;
        _itemInfo = inInfo;

        // inventoryItemScale is read only here, so changing it afterwards does not affect an item
        // that was already created.
        _invItem = UI_InventoryItem.Create( inInfo.def as PurchasableDef, UI_InventoryItem.Mode.Shop, inColor1DefID, inColor2DefID, inColor3DefID, inColor4DefID, transform, inventoryItemScale, false );
    }

    public void BtnClicked_Item() {
        // Clicks are ignored while the inventory item is still loading.
        if ( _invItem.loading ) {
            return;
        }

        WindowManager.OpenWindow( "UI_Popup_StoreItem" );
        StartCoroutine( OpenShopItem() );
    }

    private IEnumerator OpenShopItem() {
        // Waits a frame at a time for the popup to exist. The coroutine runs on this object, so it
        // stops if this item is destroyed first.
        while ( UI_Popup_StoreItem.instance == null ) {
            yield return null;
        }

        // The colours are read from the inventory item at click time, not from the values given to
        // Setup.
        UI_Popup_StoreItem.instance.UpdateWindowPropertiesFromShop( _storeDefID, _itemInfo, _invItem.color1DefID,
                                                                    _invItem.color2DefID, _invItem.color3DefID,
                                                                    _invItem.color4DefID );
    }

    #endregion
}
