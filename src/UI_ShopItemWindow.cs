/*
 * Fills an item detail panel from a PurchasableDef: the localized name, the formatted store cost
 * and one status badge group chosen by the def's storeStatus.
 */
using FENSANOR;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]

public class UI_ShopItemWindow : ManagedBehaviour {
    public UITexture iconItem;
    public UILabel labelItemName;
    public UILabel labelItemPrice;

    public GameObject groupIsMemberItem;
    public GameObject groupIsOnSale;
    public GameObject groupIsNew;

    public void BtnClicked_Buy() {

    }

    public void BtnClicked_SwapColor() { 
        
    }

    public void UpdateWindowPropertiesFromShop( PurchasableDef inDef ) {
        Dbg.Log( labelItemPrice );
        string itemName = LocalizationChartData.GetString( inDef.localizedNameID );
        labelItemName.text = itemName;

        labelItemPrice.text = SharedUtils.FormatNumber( inDef.storeCost );

        // OnSale shows only the sale badge and New shows only the new badge. Clearance leaves all
        // three groups as they were, and any other status hides all three. The member group is
        // never turned on here.
        switch ( inDef.storeStatus ) {
            case PurchasableDefStatus.OnSale:
                groupIsMemberItem.SetActiveUI( false );
                groupIsOnSale.SetActiveUI( true );
                groupIsNew.SetActiveUI( false );
                break;
            case PurchasableDefStatus.New:
                groupIsMemberItem.SetActiveUI( false );
                groupIsOnSale.SetActiveUI( false );
                groupIsNew.SetActiveUI( true );
                break;
            case PurchasableDefStatus.Clearance:

                break;
            default:
                groupIsMemberItem.SetActiveUI( false );
                groupIsOnSale.SetActiveUI( false );
                groupIsNew.SetActiveUI( false );
                break;
        }
    }  
}
