/*
 * Runs the avatar clothing window: it lists accessory items filtered by the selected sort tab,
 * shows which accessory set the avatar completes, and manages outfits saved on the device. Sort
 * and recycle events, subscribed only while enabled, rebuild the list through PopulateAccessories.
 * That coroutine clears the table, waits two frames, picks the source list, waits for the avatar
 * to finish building and then spawns one item per accessory. Saved outfits are local save keys
 * holding comma-separated inventory indexes, and the outfit button list mirrors those slots.
 * Saving, deleting and rebuilding must therefore keep slot numbers, list positions and button
 * indexes equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;


public class UI_Window_AvatarClothing : FENSANOR.NGUI.UIWindow
{
    /// <summary>
    /// Set in MAwake; RecycleAvatarAccessories checks it before rebuilding.
    /// </summary>
    private static UI_Window_AvatarClothing _instance;

    public UI_AvatarAccessoryItem avatarAccessoryPrefab;
    public UITable tableAccessories;
    public UIScrollView scrollView;
    public UI_SortList sortListAccessories;
    public GameObject groupSaveAccessory;
    public GameObject groupNoItems;
    public UIWidget widgetRefForClipping;
    public enum AccessoryMenu { Trade, Equip }

    public GameObject groupIsPartOfSet;
    string _currentSet;
    public UITexture textureIsPartOfSet;
    public UITexture textureIsPartOfSet2;
    public GameObject setFXExplode;
    public GameObject groupClearAccessoriesButton;
    public UIGrid gridTopMenu;

    [RootSelectorAttribute( "Max Free Outfits", "GlobalChartData", false, false )]
    public string maxFreeOutfitsDefId;

    /// <summary>
    /// Makes the sort list Setup in MUpdate run once per instance, on the first frame the sort list
    /// is assigned.
    /// </summary>
    bool _setup = false;

    public GameObject groupLoading;

    /// <summary>
    /// Drives the tab highlights in MUpdate; it is reset to Equip on awake and on every enable.
    /// </summary>
    AccessoryMenu desiredMenu = AccessoryMenu.Equip;

    public GameObject groupTradeSelected, groupEquipSelected;


    public static UI_Window_AvatarClothing instance
    {
        get { return _instance; }
    }

    public AvatarInfo avatarInfo
    {
        get { return UI_AvatarViewer.instance.avatarInfo; }
    }

    /// <summary>
    /// Sort ID of the selected sort button, written by SetMenuTag and used by PopulateAccessories
    /// as the filter.
    /// </summary>
    string _menuTag = string.Empty;

    List<UI_AvatarAccessoryItem> _spawnedAccessories = new List<UI_AvatarAccessoryItem>();
    /// <summary>
    /// True only when no spawned item reports isLoading; an empty list counts as downloaded.
    /// </summary>
    public bool accessoriesAreDownloaded
    {
        get
        {
            for ( int i = 0; i < _spawnedAccessories.Count; i++ )
                if ( _spawnedAccessories[ i ].isLoading )
                    return false;
            return true;
        }
    }

    public override void MAwake()
    {
        base.MAwake();
        _instance = this;
        // The save-outfit group is shown only off mobile platforms, and 3 is passed as the
        // fallback cap on saved outfits.
        SharedUtils.SetActiveUI( groupSaveAccessory, !UnityEngine.Application.isMobilePlatform );
        SharedUtils.SetActiveUI( groupLoading, false );
        _maxFreeOutfits = GlobalChartData.GetIntWithDefID( maxFreeOutfitsDefId, 3 );
        desiredMenu = AccessoryMenu.Equip;

    }

    public override void MOnEnable()
    {
        base.MOnEnable();

        SubscribeEvent();
        desiredMenu = AccessoryMenu.Equip;
    }

    public override void MUpdate()
    {
        base.MUpdate();

        // Highlights are refreshed every frame from desiredMenu, so the tab handlers only need to
        // set the field.
        SharedUtils.SetActiveUI( groupTradeSelected, desiredMenu == AccessoryMenu.Trade );
        SharedUtils.SetActiveUI( groupEquipSelected, desiredMenu == AccessoryMenu.Equip );

        if ( !_setup && sortListAccessories != null )
        {
            sortListAccessories.Setup( UI_SortList.ESortType.AVATAR_ACCESSORIES, false );
            _setup = true;
        }
    }

    public override void MOnDisable()
    {
        base.MOnDisable();
        UnsubscribeEvent();
    }

    void SubscribeEvent()
    {
        UI_SortList.SortItems += On_SortItems;
        UI_Window_RecycleItem.RecycleAvatarAccessories += RecycleAvatarAccessories;
    }

    void UnsubscribeEvent()
    {
        UI_SortList.SortItems -= On_SortItems;
        UI_Window_RecycleItem.RecycleAvatarAccessories -= RecycleAvatarAccessories;
    }

    void RecycleAvatarAccessories( int inInvIndex )
    {
        // Runs the rebuild as a coroutine on SYBEVAN.instance rather than on this window.
        if ( _instance != null )
            SYBEVAN.instance.StartCoroutine( PopulateAccessories() );
    }

    void On_SortItems()
    {
        // Sort events raised while the window object is inactive are ignored.
        if ( !this.gameObject.activeSelf )
            return;

        SYBEVAN.instance.StartCoroutine( PopulateAccessories() );
    }

    void SetMenuTag()
    {
        // Fallback when no sort button is selected, as after OpenOutfitMenu calls SetNoneSelected.
        // SortButtons and sortIDs are read as parallel lists, so button i maps to ID i.
        string tag = "2212";
        for ( int i = 0; i < sortListAccessories.SortButtons.Count; i++ )
        {
            if ( sortListAccessories.SortButtons[ i ] == sortListAccessories.selectedButton )
            {
                tag = sortListAccessories.sortIDs[ i ];
                break;
            }
        }

        _menuTag = tag;
    }

    IEnumerator PopulateAccessories()
    {
        // Rebuilding the accessory list switches the view back from outfits to accessories.
        if ( outfits.menuOn )
        {
            CloseOutfitMenu();
        }

        ClearAccessories();

        // Unity's Destroy takes effect at the end of the frame, so waiting lets the old items
        // leave the table before new ones are added.
        yield return new WaitForEndOfFrame();

        SetMenuTag();
        yield return new WaitForEndOfFrame();

        if ( tableAccessories == null )
        {
            Dbg.LogError( "tableAccessories UITable is NULL!" );
            yield break;
        }

        var infos = new List<AvatarAccessoryInfo>();

        // In level 21886 the list comes from the best-dressed item set instead of the player's own
        // accessories.
        if (SingletonManagerBase<LevelManager>.instance.currentLevelID == "21886")
        {
            infos = GetAccessoriesFromSortTagBestDressed(_menuTag);
        }
        else
        {
            infos = GetAccessoriesFromSortTag(_menuTag);
        }

        // wait for the avatar to finish building
        while ( !UI_AvatarViewer.instance.spawnedPlayer.finishedBuilding )
            yield return null;



        _spawnedAccessories.Clear();

        // Items are spawned from the last info to the first, so for infos [A, B, C] the table
        // receives C, then B, then A; each one is scaled to 0.8 and set up from its info.
        for ( int i = infos.Count - 1; i >= 0 ; i-- )
        {
            if ( tableAccessories == null )
                continue;

            AvatarAccessoryInfo info = infos[ i ];
            UI_AvatarAccessoryItem accessory = SharedUtils.Instance( avatarAccessoryPrefab ) as UI_AvatarAccessoryItem;
            accessory.transform.SplitAllMaterials();
            accessory.transform.parent = tableAccessories.transform;
            accessory.transform.localPosition = SharedUtils.Zero;
            accessory.transform.localRotation = SharedUtils.Identity;
            accessory.transform.localScale = new Vector3( 0.8f, 0.8f, 0.8f );
            accessory.Setup( info );

            _spawnedAccessories.Add( accessory );
        }

        // An empty filtered list shows the no-items group instead of a blank table.
        bool showListEmpty = infos.Count <= 0;
        SharedUtils.SetActiveUI( groupNoItems, showListEmpty );

        // NGUI's table applies repositionNow on a later update, so ResetScrollView waits 0.5
        // seconds before resetting the scroll position.
        tableAccessories.repositionNow = true;
        UpdateAccessoryItemVisuals();
        StartCoroutine( ResetScrollView() );
    }

    /// <summary>
    /// Returns the player's accessories whose def lists inSortTag, in inventory order; no match
    /// gives an empty list. The Contains check stops an accessory being added twice when its def
    /// lists the same tag more than once.
    /// </summary>
    List<AvatarAccessoryInfo> GetAccessoriesFromSortTag( string inSortTag )
    {
        List<AvatarAccessoryInfo> retInfos = new List<AvatarAccessoryInfo>();
        List<AvatarAccessoryInfo> allInfos = UserInfo.Me.User.avatarAccessories;
        foreach ( var info in allInfos )
        {
            AvatarAccessoryDef def = info.def as AvatarAccessoryDef;
            for ( int i = 0; i < def.sortTags.Count; i++ )
            {
                string thisTag = def.sortTags[ i ];
                if ( thisTag == inSortTag && !retInfos.Contains( info ) )
                    retInfos.Add( info );
            }
        }

        return retInfos;
    }

    /// <summary>
    /// Same filter as GetAccessoriesFromSortTag, applied to the best-dressed item set.
    /// </summary>
    List<AvatarAccessoryInfo> GetAccessoriesFromSortTagBestDressed(string inSortTag)
    {
        List<AvatarAccessoryInfo> retInfos = new List<AvatarAccessoryInfo>();
        List<AvatarAccessoryInfo> allInfos = SharedUtils.GetAvatarItemsBestDressed();
        foreach (var info in allInfos)
        {
            AvatarAccessoryDef def = info.def as AvatarAccessoryDef;
            for (int i = 0; i < def.sortTags.Count; i++)
            {
                string thisTag = def.sortTags[i];
                if (thisTag == inSortTag && !retInfos.Contains(info))
                    retInfos.Add(info);
            }
        }

        return retInfos;
    }

    
    /// <summary>
    /// Every table child must carry a UI_AvatarAccessoryItem; each one refreshes its own selected
    /// state before the set badge is refreshed.
    /// </summary>
    public void UpdateAccessoryItemVisuals()
    {
        // check for already-applied accessories
        for ( int i = 0; i < tableAccessories.transform.childCount; i++ )
        {
            Transform child = tableAccessories.transform.GetChild( i );
            UI_AvatarAccessoryItem item = child.GetComponent<UI_AvatarAccessoryItem>();
            item.External_UpdateSelectedVisuals();
        }

        StartCoroutine( UpdateActiveAccessorySet() );
    }
    

    /// <summary>
    /// Waits for spawning to finish, then shows the set badge if the spawned avatar has an active
    /// accessory set. The set's localized name is kept for BtnClicked_SetIcon. When the HUD exists
    /// and the set icon ID differs from the one the HUD last stored, it plays tween group 88, the
    /// burst effect and a sound. It then stores the new ID on the HUD, so the same set does not
    /// replay them next time.
    /// </summary>
    IEnumerator UpdateActiveAccessorySet()
    {
        while ( !UI_AvatarViewer.instance.finishedSpawning )
            yield return null;

        if ( UI_AvatarViewer.instance.spawnedPlayer.ActiveAccessorySetDef != null )
        {
            SharedUtils.SetActiveUI( groupIsPartOfSet, true );

            ImageDef setImageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID( UI_AvatarViewer.instance.spawnedPlayer.ActiveAccessorySetDef.iconDefID );
            Texture2D myTex = null;
            // The nested yield suspends this coroutine until the bundle load finishes and the
            // callback has set myTex.
            yield return SYBEVAN.instance.StartCoroutine( BundleManager.instance.LoadBundledAssetAtPath<Texture2D>( setImageDef.bundleID, delegate(Texture2D loadedTex ) { myTex = loadedTex;}));

            textureIsPartOfSet.mainTexture = myTex;
            textureIsPartOfSet2.mainTexture = myTex;
            textureIsPartOfSet.MakePixelPerfect();

            SharedUtils.SetActiveUI( groupIsPartOfSet, true );
            _currentSet = LocalizationChartData.GetString( UI_AvatarViewer.instance.spawnedPlayer.ActiveAccessorySetDef.localizedNameID );

            //check if there was a change
            if ( UI_HUD.instance != null )
            {
                if ( UI_AvatarViewer.instance.spawnedPlayer.ActiveAccessorySetDef.iconDefID != UI_HUD.instance._currentAccessorySet.iconDefID )
                { 
                    UIUtils.PlayTweenGroup( base.gameObject, 88, true, true );
                    SharedUtils.SetActiveUI( setFXExplode, true );
                    SingletonManagerBase<AudioManager>.instance.PlaySound( "17104" );

                }
                //update 
                UI_HUD.instance._currentAccessorySet.iconDefID = UI_AvatarViewer.instance.spawnedPlayer.ActiveAccessorySetDef.iconDefID;
                SharedUtils.SetActiveUI( setFXExplode, UI_AvatarViewer.instance.spawnedPlayer.ActiveAccessorySetDef.iconDefID != UI_HUD.instance._currentAccessorySet.iconDefID );
            }

        }
        else
        {
            SharedUtils.SetActiveUI( groupIsPartOfSet, false );
        }
    }

    void ClearAccessories()
    {
        if ( tableAccessories == null )
            return;

        SharedUtils.DestroyChildren( tableAccessories.transform );
    }

    /// <summary>
    /// Opens the recycle window and waits a frame at a time until its instance exists, then sets it
    /// up for avatar accessories; the RecycleAvatarAccessories handler repopulates the list when
    /// that event fires.
    /// </summary>
    IEnumerator RecycleItem()
    {
        WindowManager.OpenWindow( "UI_Window_RecycleItem", null );
        while ( UI_Window_RecycleItem.instance == null )
            yield return null;

        UI_Window_RecycleItem.instance.Setup( UI_Window_RecycleItem.ERecycleType.AVATAR_ACC );
    }

    public void TabClicked_Equip()
    {
        desiredMenu = AccessoryMenu.Equip;
    }

    public void TabClicked_Trade()
    {
        desiredMenu = AccessoryMenu.Trade;
    }

    IEnumerator ResetScrollView()
    {
        yield return new WaitForSeconds( 0.5f );
        scrollView.ResetPosition();
    }
    public void BtnClicked_RecycleItem()
    {
        SYBEVAN.instance.StartCoroutine( RecycleItem() );
    }

    public void BtnClicked_SetIcon()
    {
        // _currentSet is set only after a set badge has been shown by this instance, so the popup
        // needs such a set first.
        if ( _currentSet != null )
        {
            Dbg.LogError( _currentSet );
            string format = LocalizationChartData.Format( "22028", _currentSet );
            WindowManager.QueuePopupOK( format );
        }
    }

    public void BtnClicked_GoShopping()
    { 
        // Closes the customizer, sends the emote removal, hides the local emote, then teleports to
        // level 1445.
        UI_AvatarCustomizer.instance.BtnClicked_Close();

        // hide emote before we change level
        UserCommXtHandler.SendAvatarEmote(SpecialEmoteID.RemoveActiveEmote);
        if (Avatar_Local.instance != null)
            Avatar_Local.instance.HideEmote();

        SingletonManagerBase<LevelManager>.instance.TeleportToLevel( "1445", true, true);
    }

    public void BtnClicked_ClearAllAccessories()
    {
        string name = avatarInfo.avName;
        string str = LocalizationChartData.Format( "22196", name );
        // ClearAllConfirm receives the pressed button name.
        WindowManager.QueuePopupYesNo( str, string.Empty, ClearAllConfirm, LocalizationChartData.GetString( "2550" ), LocalizationChartData.GetString( "2551" ) );

    }

    void ClearAllConfirm( string inButton )
    {
        if ( inButton == "btn_yes" )
        {
            // Attachments are rebuilt for the current mesh and item visuals refreshed, so no item
            // still shows as equipped; the clear button is then hidden and the top grid
            // repositioned without it.
            UI_AvatarViewer.instance.spawnedPlayer.ClearAccessories();
            UI_AvatarViewer.instance.spawnedPlayer.UpdateAttachedAccessoriesForCurrentMesh();
            UpdateAccessoryItemVisuals();
            SharedUtils.SetActiveUI( groupClearAccessoriesButton, false );
            gridTopMenu.repositionNow = true;

        }
    }

    // outfit stuff
    [System.Serializable]
    public struct OutfitMenu
    {
        public bool menuOn;
        public GameObject[] groupOutfitMenuOn;
        public GameObject[] groupOutfitMenuOff;
        public UI_Btn_Outfit outfitButtonPrefab;
        public UITable table;
        public UIScrollView scrollView;

        /// <summary>
        /// Holds only saved-outfit buttons; the add button is never added. Each button's list
        /// position equals its index and its save slot.
        /// </summary>
        public List<UI_Btn_Outfit> _outfitButtonList;
        public UI_Btn_Outfit currentSelectedOutfit;
        public UI_Btn_SortItem lastSorted;
    }


    int _maxFreeOutfits;
    /// <summary>
    /// OutfitMenu is a struct, so the code changes it in place through this field; a local copy
    /// would change only the copy.
    /// </summary>
    public OutfitMenu outfits;

    public void OpenOutfitMenu()
    {
        SharedUtils.SetActiveUIGroup( outfits.groupOutfitMenuOn, true );
        SharedUtils.SetActiveUIGroup( outfits.groupOutfitMenuOff, false );
        outfits.menuOn = true;
        ClearOutfitButtons();
        BuildOutfitButtons();
        // With no sort button selected, a later SetMenuTag falls back to its default tag.
        sortListAccessories.SetNoneSelected();
    }

    public void CloseOutfitMenu()
    {
        outfits.menuOn = false;
        SharedUtils.SetActiveUIGroup( outfits.groupOutfitMenuOn, false );
        SharedUtils.SetActiveUIGroup( outfits.groupOutfitMenuOff, true );
    }

    void BuildOutfitButtons()
    {
        // Outfits live under savedOutfitCount and keys savedOutfit.000, savedOutfit.001 and so on,
        // each a comma-separated list of inventory indexes such as 4,17.
        int saveCount = (int)LocalSaveManager.GetInt( "savedOutfitCount", 0 );

        // The add button is spawned first and kept out of _outfitButtonList.
        SpawnAddButton();

        for ( int i = 0; i < saveCount; i++ )
        {
            string key = "savedOutfit." + i.ToString( "000" );
            if ( LocalSaveManager.HasKey( key ) )
            {
                string savedStr = LocalSaveManager.GetString( key, string.Empty );
                string[] vals = savedStr.Split( ',' );
                List<AvatarAccessoryInfo> infos = new List<AvatarAccessoryInfo>();

                for ( int j = 0; j < vals.Length; j++ )
                {
                    // int.Parse throws on a non-numeric entry; indexes that no longer resolve to
                    // an owned accessory are skipped.
                    int thisInvIndex = int.Parse( vals[ j ] );
                    AvatarAccessoryInfo thisInfo = UserInfo.Me.User.GetAvatarAccessoryByInvIndex( thisInvIndex );
                    if ( thisInfo != null )
                        infos.Add( thisInfo );
                }

                if ( infos.Count == 0 )
                {
                    // drop the empty outfit, move the later ones down one as DeleteOutfit does, and check this index again
                    LocalSaveManager.SetInt( "savedOutfitCount", --saveCount );
                    for ( int k = i; k < saveCount; k++ )
                        LocalSaveManager.SetString( "savedOutfit." + k.ToString( "000" ), LocalSaveManager.GetString( "savedOutfit." + ( k + 1 ).ToString( "000" ) ) );
                    LocalSaveManager.DeleteKey( "savedOutfit." + saveCount.ToString( "000" ) );
                    i--;
                    continue;
                }

                UI_Btn_Outfit btn = SharedUtils.Instantiate<UI_Btn_Outfit>( outfits.outfitButtonPrefab );
                btn.transform.parent = outfits.table.transform;
                btn.transform.localPosition = SharedUtils.Zero;
                btn.transform.localRotation = SharedUtils.Identity;
                btn.transform.localScale = Vector3.one;
                // Button index i is the save slot and matches the button's position in
                // _outfitButtonList.
                btn.Setup( this, UI_Btn_Outfit.MODE.set, i, infos );
                outfits._outfitButtonList.Add( btn );
            }
        }
        SYBEVAN.instance.StartCoroutine( RepositionOutfits() );
    }

    public void SpawnOutfitButton()
    {
        ObscuredInt saveCount = LocalSaveManager.GetInt( "savedOutfitCount", 0 );

        // With the fallback cap of 3, a fourth save is refused with a popup.
        if ( (int) saveCount >= _maxFreeOutfits )
        {
            WindowManager.QueuePopupOK( LocalizationChartData.GetString( "19634" ) );
            return;
        }

        // The new slot is the next list position, which equals the saved count while the list
        // mirrors the slots.
        int finalIndex = outfits._outfitButtonList.Count;

        //grab current
        var equippedInfos = UI_AvatarViewer.instance.spawnedPlayer.GetAllAttachedAccessoryInfos();

        if ( equippedInfos.Count == 0 )
        {
            //empty set... no accs
            WindowManager.QueuePopupOK( LocalizationChartData.GetString( "19637" ), LocalizationChartData.GetString( "18154" ) );
            return;
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        for ( int i = 0; i < equippedInfos.Count; i++ )
        {
            sb.Append( equippedInfos[i].invIndex + "," );
        }
        // The empty case returned above, so at least one entry ends in a comma; for inventory
        // indexes 4 and 17 the string 4,17, becomes 4,17.
        sb.Length -= 1;     // destroy final trailing comma

        LocalSaveManager.SetString( "savedOutfit." + finalIndex.ToString( "000" ), sb.ToString() );
        // The count is incremented before the value is stored.
        LocalSaveManager.SetInt( "savedOutfitCount", saveCount += 1 );

        UI_Btn_Outfit btn = SharedUtils.Instantiate<UI_Btn_Outfit>( outfits.outfitButtonPrefab );
        btn.transform.parent = outfits.table.transform;
        btn.transform.localPosition = SharedUtils.Zero;
        btn.transform.localRotation = SharedUtils.Identity;
        btn.transform.localScale = Vector3.one;
        btn.Setup( this, UI_Btn_Outfit.MODE.set, finalIndex, equippedInfos );
        outfits._outfitButtonList.Add( btn );
        // Selecting by the new button relies on its index equaling its list position.
        SetSelectedOutfit( btn );
        SYBEVAN.instance.StartCoroutine( RepositionOutfits() );
    }

    void SpawnAddButton()
    {
        UI_Btn_Outfit btn = SharedUtils.Instantiate<UI_Btn_Outfit>( outfits.outfitButtonPrefab );
        btn.transform.parent = outfits.table.transform;
        btn.transform.localPosition = SharedUtils.Zero;
        btn.transform.localRotation = SharedUtils.Identity;
        btn.transform.localScale = Vector3.one;
        // The add button takes index 999 and no accessory list.
        btn.Setup( this, UI_Btn_Outfit.MODE.add, 999 );
    }

    void ClearOutfitButtons()
    {
        // Destroyed children stay in the hierarchy until the end of the frame, so childCount and
        // GetChild stay valid through the loop. The add button is removed too, and
        // BuildOutfitButtons spawns a new one.
        for ( int i = 0; i < outfits.table.transform.childCount; i++ )
        {
            Transform child = outfits.table.transform.GetChild( i );
            if ( child == null )
            {
                Dbg.LogError( "NULL child!" );
                continue;
            }

            GameObject.Destroy( child.gameObject );
        }

        outfits._outfitButtonList.Clear();
    }

    public void DeleteOutfit( int inIndex )
    {
        ObscuredInt saveCount = LocalSaveManager.GetInt( "savedOutfitCount", 0 );

        LocalSaveManager.SetInt( "savedOutfitCount", saveCount -= 1 );

        // For three outfits and inIndex 0, the count becomes 2, slot 000 takes slot 001's string
        // and slot 001 takes slot 002's.
        for ( int i = inIndex; i < saveCount; i++ )
        {
            string key = (string)LocalSaveManager.GetString( "savedOutfit." + ( i + 1 ).ToString( "000" ) );
            LocalSaveManager.SetString( "savedOutfit." + ( i ).ToString( "000" ), key );
        }
        LocalSaveManager.DeleteKey( "savedOutfit." + ( (int)saveCount + 1 ).ToString( "000" ) );

        //destroy

        GameObject kill = outfits._outfitButtonList[ inIndex ].gameObject;
        outfits._outfitButtonList.RemoveAt( inIndex );
        Destroy( kill );

        // Renumbering keeps each button's index equal to its new list position, which
        // SetSelectedOutfit relies on.
        ReorderButtonIndexes();
        SYBEVAN.instance.StartCoroutine( RepositionOutfits() );
    }

    void ReorderButtonIndexes()
    {
        for ( int i = 0; i < outfits._outfitButtonList.Count; i++ )
        {
            outfits._outfitButtonList[ i ].index = i;
            // Each remaining button is relabelled from its new position.
            outfits._outfitButtonList[ i ].UpdateName( i );
        }
    }

    IEnumerator RepositionOutfits()
    {
        // reposition the outfit table
        outfits.table.repositionNow = true;
        // The table applies repositionNow on a later update, so the scroll reset waits briefly for
        // the new layout.
        yield return new WaitForSeconds( 0.1f );
        outfits.scrollView.ResetPosition();
    }

    public void SetSelectedOutfit( UI_Btn_Outfit inOutfitButton )
    {
        SetAllUnselected();
        // The button is looked up by its index, so that index must match its list position.
        outfits._outfitButtonList[ inOutfitButton.index ].SetSelected( true );
        outfits.currentSelectedOutfit = inOutfitButton;
    }

    void SetAllUnselected()
    {
        for ( int i = 0; i < outfits._outfitButtonList.Count; i++ )
            outfits._outfitButtonList[ i ].SetSelected( false );
    }

}
