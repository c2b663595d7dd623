/*
 * Edits how catalog items (avatar accessories, den accessories and dens) are posed and colored in
 * their UI icons, and queues those edits to SBDataServer. For each category, a list of
 * ItemEditorDef wrappers is built lazily from chart data and filtered by a lowercase search
 * string. Coroutines spawn selection buttons into NGUI grids once the charts exist. Selecting an
 * item makes it CurrentDef, syncs the sliders, info label, trackball and swatches, and rebuilds
 * the 3D preview. Slider, trackball and color handlers then edit CurrentDef and raise its
 * wasModified or colorsModified flag, which the two save buttons check across the current category
 * list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

/// <summary>
/// The spawnedButtons lists in the serialized structs are never allocated in this class; buttons
/// are added to them directly.
/// </summary>
public class UI_Window_ItemEditor : UIWindow 
{

    #region "Fields & Props"


    /// <summary>
    /// Preview widgets. The model is spawned under itemParent, and itemObject is its first child
    /// once loaded; the six sliders each drive one of scale, X/Y position or X/Y/Z rotation.
    /// </summary>
    [Serializable]
    public struct Item
    {
        public UILabel labelName;
        public Transform itemParent;
        public GameObject itemObject;
        public UILabel labelInfo;
        public UISlider sliderPosX;
        public UISlider sliderPosY;
        public UISlider sliderScale;
        public UISlider sliderRotX;
        public UISlider sliderRotY;
        public UISlider sliderRotZ;
    }
    /// <summary>
    /// State for the color picker. selectedColors are the swatches showing the current color set,
    /// and spawnedButtons holds one picker button per ColorDef.
    /// </summary>
    [Serializable]
    public struct ColorSelection
    {
        public UI_ItemEditor_Btn_SelectedColor[] selectedColors;
        public UI_ItemEditor_Btn_ColorSelect buttonPrefab;
        public List<UI_ItemEditor_Btn_ColorSelect> spawnedButtons;
        public UIGrid grid;
        public UIScrollView scrollView;

        /// <summary>
        /// prevSelection keeps the last picked button so SetSelectedColor can unhighlight it before
        /// highlighting the new one.
        /// </summary>
        public UI_ItemEditor_Btn_ColorSelect currentSelection;
        public UI_ItemEditor_Btn_ColorSelect prevSelection;
    }
    /// <summary>
    /// State for the item list. spawnedButtons holds one button per def in the current category's
    /// filtered list.
    /// </summary>
    [Serializable]
    public struct ItemSelection
    {
        public UIInput inputSearch;
        public UILabel labelCurrentSelectedItem;
        public UI_ItemEditor_Btn_ItemSelect buttonPrefab;
        public List<UI_ItemEditor_Btn_ItemSelect> spawnedButtons;
        public UIGrid grid;
        public UIScrollView scrollView;

        public UI_ItemEditor_Btn_ItemSelect currentSelection;
        public UI_ItemEditor_Btn_ItemSelect prevSelection;
    }
    /// <summary>
    /// selectedSortButton is set only by SetSort.
    /// </summary>
    [Serializable]
    public struct Sort
    {
        public UI_ItemEditor_SortButton selectedSortButton;
        public UI_ItemEditor_Sort sortScript;
    }

    /// <summary>
    /// OnTrackball is subscribed to onTrackball in MStart and reads x and y rotation from
    /// trackballTransform.
    /// </summary>
    public UI_Trackball trackball;
    public Transform trackballTransform;

    public UILabel labelCurrentColorSet;
    public UILabel labelCurrentCategory;

    /// <summary>
    /// Null means no filter; otherwise it holds lowercase text that each defName, also lowercased,
    /// must contain.
    /// </summary>
    string _searchString;

    public Item item;
    public ItemSelection itemSelection;
    public ColorSelection colorSelection;

    public Sort sort;

    Category _currentCat;
    /// <summary>
    /// The setter also writes the enum name, for example "DenAccessory", into labelCurrentCategory.
    /// </summary>
    public Category CurrentCat
    {
        get
        {
            return _currentCat;
        }
        set
        {
            _currentCat = value;
            labelCurrentCategory.text = _currentCat.ToString();
        }
    }

    /// <summary>
    /// Assigning the public field directly skips the item name label update done by CurrentDef's
    /// setter.
    /// </summary>
    public ItemEditorDef _currentDef;
    public ItemEditorDef CurrentDef
    {
        get
        {
            return _currentDef;
        }
        set
        {

            _currentDef = value;
            item.labelName.text = _currentDef.defName;
        }
    }

    int _currentColorSetIndex;
    /// <summary>
    /// Wraps rather than clamps. With three color sets, setting 3 gives 0 and setting -1 gives 2.
    /// The getter repeats the wrap and rewrites the label, so reading it also has side effects.
    /// </summary>
    public int CurrentColorSetIndex
    {
        get
        {
            if (_currentDef == null)
                _currentColorSetIndex = 0;
            if (_currentColorSetIndex >= _currentDef.colorDefIDs.Count)
                _currentColorSetIndex = 0;
            if (_currentColorSetIndex < 0)
                _currentColorSetIndex = _currentDef.colorDefIDs.Count - 1;

            labelCurrentColorSet.text = "Color Set " + _currentColorSetIndex;
            return _currentColorSetIndex;
        }
        set
        {
            _currentColorSetIndex = value;
            if (_currentDef == null)
                _currentColorSetIndex = 0;
            if (_currentColorSetIndex >= _currentDef.colorDefIDs.Count)
                _currentColorSetIndex = 0;
            if (_currentColorSetIndex < 0)
                _currentColorSetIndex = _currentDef.colorDefIDs.Count - 1;

            labelCurrentColorSet.text = "Color Set " + _currentColorSetIndex;
        }
    }

    /// <summary>
    /// Slot in the current color set that the next picked color replaces; SetColorSelectionIndex
    /// sets it.
    /// </summary>
    int _currentColorSelectionIndex;

    /// <summary>
    /// Returns the def's own inner list, so writing to an index, as SetSelectedColor does, changes
    /// CurrentDef.colorDefIDs in place. Without a def it returns a new four-entry default list.
    /// </summary>
    private List<string> CurrentColorSet
    {
        get
        {
            if (CurrentDef == null)
                return new List<string>() { "2965", "2965", "2965", "2965" };

            return CurrentDef.colorDefIDs[CurrentColorSetIndex];
        }
    }
    /// <summary>
    /// Maps the category to its cached list; returns null for any other enum value.
    /// </summary>
    private List<ItemEditorDef> CurrentDefList
    {
        get
        {
            switch (CurrentCat)
            {
                case Category.AvatarAccessory: return AvatarAccessories;
                case Category.DenAccessory: return DenAccessories;
                case Category.Den: return Dens;
            }
            return null;
        }
    }

    List<ItemEditorDef> _avatarAccessories;
    /// <summary>
    /// Built on first access, then kept until SearchItems nulls the cache, so changing the search
    /// text alone has no effect.
    /// </summary>
    private List<ItemEditorDef> AvatarAccessories
    {
        get
        {
            if (_avatarAccessories == null)
            {
                _avatarAccessories = new List<ItemEditorDef>();
                foreach (var item in ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.instance.defList)
                {
                    if ((_searchString == null) || ((_searchString != null) && (item.defName.ToLower().Contains(_searchString))))
                    {
                        var newDef = new ItemEditorDef()
                        {
                            defName = item.defName,
                            defID = item.defID,
                            bundleID = item.bundleID,
                            colorDefIDs = item.colorDefIDs,
                            originalDef = item,
                            uiRotation = item.uiRotation,
                            uiScale = item.uiScale,
                            uiPosition = item.uiPosition
                        };
                        _avatarAccessories.Add(newDef);
                    }
                }
            }
            return _avatarAccessories;
        }
    }

    /// <summary>
    /// Same lazy, search-filtered build as AvatarAccessories, reading the den accessory chart.
    /// </summary>
    List<ItemEditorDef> _denAccessories;
    private List<ItemEditorDef> DenAccessories
    {
        get
        {
            if (_denAccessories == null)
            {
                _denAccessories = new List<ItemEditorDef>();
                foreach (var item in ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.instance.defList)
                {
                    if ((_searchString == null) || ((_searchString != null) && (item.defName.ToLower().Contains(_searchString))))
                    {
                        var newDef = new ItemEditorDef()
                        {
                            defName = item.defName,
                            defID = item.defID,
                            bundleID = item.bundleID,
                            colorDefIDs = item.colorDefIDs,
                            originalDef = item,
                            uiRotation = item.uiRotation,
                            uiScale = item.uiScale,
                            uiPosition = item.uiPosition
                        };
                        _denAccessories.Add(newDef);
                    }
                }
            }
            return _denAccessories;
        }
    }

    List<ItemEditorDef> _dens;
    /// <summary>
    /// Dens copy no colorDefIDs, so each wrapper keeps the empty list from its field initializer.
    /// </summary>
    private List<ItemEditorDef> Dens
    {
        get
        {
            if (_dens == null)
            {
                _dens = new List<ItemEditorDef>();
                foreach (var item in ChartDataObject<DenDef, DenChartData>.instance.defList)
                {
                    if ((_searchString == null) || ((_searchString != null) && (item.defName.ToLower().Contains(_searchString))))
                    {
                        var newDef = new ItemEditorDef()
                        {
                            defName = item.defName,
                            defID = item.defID,
                            bundleID = item.bundleID,
                            originalDef = item,
                            uiRotation = item.uiRotation,
                            uiScale = item.uiScale,
                            uiPosition = item.uiPosition
                        };
                        _dens.Add(newDef);
                    }
                }
            }
            return _dens;
        }
    }

    /// <summary>
    /// Editable copy of one chart def. wasModified marks icon pose or color changes for Save Icon,
    /// and colorsModified marks color changes for Save Color.
    /// </summary>
    public class ItemEditorDef : BundledDef
    {
        public BaseDef originalDef;
        public Vector3 uiRotation = SharedUtils.Zero;
        public Vector3 uiPosition = SharedUtils.Zero;
        public float uiScale;
        public List<List<string>> colorDefIDs = new List<List<string>>();
        public bool wasModified;
        public bool colorsModified;

        /// <summary>
        /// Writes the edited values into originalDef, picked by its runtime type; a DenDef receives
        /// no color sets. ReinstantiateObjectPreview calls this before loading the model.
        /// </summary>
        public void UpdateOriginalDef()
        {
            var avatar = originalDef as AvatarAccessoryDef;
            var acc = originalDef as DenAccessoryDef;
            var den = originalDef as DenDef;

            if (avatar != null)
            {
                avatar.uiPosition = uiPosition;
                avatar.uiRotation = uiRotation;
                avatar.uiScale = uiScale;
                avatar.colorDefIDs = colorDefIDs;
            }
            else if (acc != null)
            {
                acc.uiPosition = uiPosition;
                acc.uiRotation = uiRotation;
                acc.uiScale = uiScale;
                acc.colorDefIDs = colorDefIDs;
            }
            else if (den != null)
            {
                den.uiPosition = uiPosition;
                den.uiRotation = uiRotation;
                den.uiScale = uiScale;
            }
        }
    }
    #endregion

    public enum Category
    {
        AvatarAccessory,
        DenAccessory,
        Den,
    }

    #region "Lifecycle"

    /// <summary>
    /// The category is set first because BuildItemSelectionButtons reads CurrentDefList, which
    /// returns null without a known category.
    /// </summary>
    public override void MStart()
    {
        CurrentCat = Category.AvatarAccessory;
        StartCoroutine(BuildColorSelectionButtons());
        StartCoroutine(BuildItemSelectionButtons());
        trackball.onTrackball += OnTrackball;
        AssignSelectedColorButtons();
    }

    /// <summary>
    /// Polls each frame until the color chart exists, then spawns one picker button per ColorDef,
    /// named after the def.
    /// </summary>
    IEnumerator BuildColorSelectionButtons()
    {
        while (ChartDataObject<ColorDef, ColorChartData>.instance == null)
            yield return null;

        for (int i = 0; i < ChartDataObject<ColorDef, ColorChartData>.instance.defList.Count; i++)
        {
            UI_ItemEditor_Btn_ColorSelect button = SharedUtils.Instance(colorSelection.buttonPrefab) as UI_ItemEditor_Btn_ColorSelect;
            button.transform.localPosition = SharedUtils.Zero;
            button.transform.localRotation = SharedUtils.Identity;
            // Assigning transform.parent keeps the world transform, so localScale is set after
            // parenting.
            button.transform.parent = colorSelection.grid.transform;
            button.transform.localScale = SharedUtils.One;
            ColorDef colorDef = ChartDataObject<ColorDef, ColorChartData>.instance.defList[i];
            button.Setup(colorDef.primaryColor, colorDef.defName.ToString(), this, colorDef);
            colorSelection.spawnedButtons.Add(button);
            button.name = colorDef.defName;
        }

        // The grid is flagged for reposition, and the scroll view is reset 0.2 s later so that it
        // measures the laid-out buttons.
        colorSelection.grid.repositionNow = true;
        yield return new WaitForSeconds(0.2f);
        colorSelection.scrollView.ResetPosition();
    }

    IEnumerator BuildItemSelectionButtons()
    {
        // Waits only for the avatar and den accessory charts before reading CurrentDefList.
        while (ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.instance == null ||
            ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.instance == null)
            yield return null;

        // CurrentDefList is read on each pass, but it returns the same cached list while the build
        // runs.
        for (int i = 0; i < CurrentDefList.Count; i++)
        {
            UI_ItemEditor_Btn_ItemSelect button = SharedUtils.Instance(itemSelection.buttonPrefab) as UI_ItemEditor_Btn_ItemSelect;
            button.transform.localPosition = SharedUtils.Zero;
            button.transform.localRotation = SharedUtils.Identity;
            button.transform.parent = itemSelection.grid.transform;
            button.transform.localScale = SharedUtils.One;
            button.Setup(CurrentDefList[i].defName, this, CurrentDefList[i]);
            itemSelection.spawnedButtons.Add(button);
        }

        itemSelection.grid.repositionNow = true;
        yield return new WaitForSeconds(0.2f);
        itemSelection.scrollView.ResetPosition();
        // Selects the first button automatically, which loads its def and preview.
        if (itemSelection.spawnedButtons.Count > 0)
            SetSelectedItem(itemSelection.spawnedButtons[0]);
    }

    #endregion

    #region "Buttons & Delegates"

    void OnTrackball()
    {
        if (CurrentDef != null)
        {

            var oldRot = CurrentDef.uiRotation;
            // x and y come from the trackball, but z is kept from the def because the trackball
            // does not drive it. A changed rotation marks the def modified, so Save Icon writes it,
            // and refreshes the view.
            CurrentDef.uiRotation = new Vector3(trackballTransform.localEulerAngles.x, trackballTransform.localEulerAngles.y, CurrentDef.uiRotation.z);
            if (oldRot != CurrentDef.uiRotation)
            {
                CurrentDef.wasModified = true;
                UpdateSlidersFromCurrentDef();
                UpdateInfoFromCurrentDef();
                UpdateObjectPreview();
            }
        }
    }

    /// <summary>
    /// Gives each swatch its own index as its number.
    /// </summary>
    void AssignSelectedColorButtons()
    {
        for (int i = 0; i < colorSelection.selectedColors.Length; i++)
        {
            colorSelection.selectedColors[i].number = i;
        }
    }
    /// <summary>
    /// Stepping past the last set wraps to 0 through the CurrentColorSetIndex setter.
    /// </summary>
    public void BtnClicked_NextColorSet()
    {
        Dbg.LogError("BtnClicked_NextColorSet");
        CurrentColorSetIndex++;
        UpdateSelectedColors();
    }
    public void BtnClicked_PrevColorSet()
    {
        Dbg.LogError("BtnClicked_PrevColorSet");
        CurrentColorSetIndex--;
        UpdateSelectedColors();
    }
    /// <summary>
    /// Appends a four-entry default set, jumps to it and marks colors for saving.
    /// </summary>
    public void BtnClicked_AddColorSet()
    {
        Dbg.LogError("Add!");
        CurrentDef.colorDefIDs.Add(new List<string>() { "2965", "2965", "2965", "2965" });
        CurrentDef.colorsModified = true;
        CurrentColorSetIndex = CurrentDef.colorDefIDs.Count - 1;
        UpdateSelectedColors();
        
    }
    /// <summary>
    /// Removes the current set and steps back one. With one set left at index 0, the removal leaves
    /// Count 0. The decrement then yields -1, since Count - 1 is -1, so a default set is added and
    /// the index becomes 0. The def therefore never ends up with no color set.
    /// </summary>
    public void BtnClicked_RemoveColorSet()
    {
        CurrentDef.colorDefIDs.RemoveAt(CurrentColorSetIndex);
        CurrentDef.colorsModified = true;

        CurrentColorSetIndex--;
        if (CurrentColorSetIndex < 0 || CurrentDef.colorDefIDs.Count == 0)
        {
            CurrentDef.colorDefIDs.Add(new List<string>() { "2965", "2965", "2965", "2965" });
            CurrentColorSetIndex = 0;
        }
            

        UpdateSelectedColors();
    }

    /// <summary>
    /// Cycles AvatarAccessory, DenAccessory, Den and back, then rebuilds the item buttons from the
    /// new category's list.
    /// </summary>
    public void ToggleCategory()
    {


        if (CurrentCat == Category.AvatarAccessory)
            CurrentCat = Category.DenAccessory;
        else if (CurrentCat == Category.DenAccessory)
            CurrentCat = Category.Den;
        else if (CurrentCat == Category.Den)
            CurrentCat = Category.AvatarAccessory;

        // The list is cleared before the grid is emptied, so stale buttons are never kept
        // alongside the new ones.
        itemSelection.spawnedButtons.Clear();
        ClearGrid(itemSelection.grid);
        StartCoroutine(BuildItemSelectionButtons());
    }

    public void SetColorSelectionIndex(int inIndex)
    {
        _currentColorSelectionIndex = inIndex;
    }

    /// <summary>
    /// Only defs in the current category list are checked, and dens are skipped. Any non-avatar def
    /// is filed under "DenAccessory".
    /// </summary>
    public void BtnClicked_SaveColor()
    {
        Dbg.LogError("BtnClicked_SaveColor");
        foreach (var item in CurrentDefList)
        {
            if (item.colorsModified && !(item.originalDef is DenDef))
            {
                string defType = (item.originalDef is AvatarAccessoryDef) ? "AvatarAccessory" : "DenAccessory";
                Dbg.LogError("Committing Color change to: " + item.defName + " in chart " + defType);


                // All sets are flattened in order into one int list, so sets [a,b,c,d] and
                // [e,f,g,h] become eight IDs. int.Parse throws on any ID that is not numeric.
                List<int> newColorDefIDs = new List<int>();
                for (int i = 0; i < item.colorDefIDs.Count; i++)
                {
                    foreach (var id in item.colorDefIDs[i])
                    {
                        newColorDefIDs.Add(int.Parse(id));
                    }
                }

                SBDataServer.QueueChange(44, defType, new SBPROP(uint.Parse(item.originalDef.defID), "Color List", newColorDefIDs));
                // Each modified item is written in its own call, and colorsModified is cleared once
                // the change is queued.
                SBDataServer.WriteQueue("ItemEditor modified colors on " + item.defName, FinishedWrite);
                item.colorsModified = false;
            }
        }
    }
    /// <summary>
    /// Write callback; it only logs.
    /// </summary>
    public void FinishedWrite(WyrmTale.JSON inDataObj)
    {
        Dbg.LogError("Finished Writing");
    }

    /// <summary>
    /// Queues position, scale and rotation for every flagged def in the current category and clears
    /// the flags. The queue is written once after the loop, even when nothing was flagged.
    /// </summary>
    public void BtnClicekd_SaveIcon()
    {
        Dbg.LogError("BtnClicked_SaveIcon");
        foreach (var item in CurrentDefList)
        {
            if (item.wasModified)
            {
                string defType = string.Empty;
                if (item.originalDef is AvatarAccessoryDef)
                    defType = "AvatarAccessory";
                else if (item.originalDef is DenAccessoryDef)
                    defType = "DenAccessory";
                else if (item.originalDef is DenDef)
                    defType = "Den";

                Dbg.LogError("Committing Icon change to: " + item.defName + " in chart " + defType);

                // The saved position z is forced to 0; UpdateObjectPreview adds its own z offset
                // to the preview only.
                item.uiPosition.z = 0f;
                SBDataServer.QueueChange(44, defType, new SBPROP(uint.Parse(item.originalDef.defID), "UIPosition", item.uiPosition));
                SBDataServer.QueueChange(44, defType, new SBPROP(uint.Parse(item.originalDef.defID), "UIScale", item.uiScale));
                SBDataServer.QueueChange(44, defType, new SBPROP(uint.Parse(item.originalDef.defID), "UIRotation", item.uiRotation));
                item.wasModified = false;
            }
        }
        SBDataServer.WriteQueue("ItemEditor modified icon", FinishedWrite);
    }
    /// <summary>
    /// Only logs.
    /// </summary>
    public void BtnClicked_Reset()
    {
        Dbg.LogError("BtnClicked_Reset");
    }

    /// <summary>
    /// Walks children from last to first. Destroy is deferred to the end of the frame, so the
    /// children still exist while the rebuild coroutine starts.
    /// </summary>
    void ClearGrid(UIGrid InGrid)
    {
        for (int i = InGrid.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = InGrid.transform.GetChild(i);
            GameObject.Destroy(child.gameObject);
        }
    }

    public void SetSort(UI_ItemEditor_SortButton inButton)
    {
        sort.selectedSortButton = inButton;
    }
    /// <summary>
    /// The previous button is unhighlighted before the new one is highlighted. The color set index
    /// is reset to 0 before UpdateSelectedColors, so CurrentColorSet reads a set that exists.
    /// </summary>
    public void SetSelectedItem(UI_ItemEditor_Btn_ItemSelect inItem)
    {
        if (itemSelection.currentSelection != null)
            itemSelection.prevSelection = itemSelection.currentSelection;
        if (itemSelection.prevSelection != null)
            itemSelection.prevSelection.SetSelected(false);
        itemSelection.currentSelection = inItem;
        itemSelection.currentSelection.SetSelected(true);

        CurrentDef = inItem.itemDef;
        itemSelection.labelCurrentSelectedItem.text = CurrentDef.defName;

        CurrentColorSetIndex = 0;

        UpdateSlidersFromCurrentDef();
        UpdateInfoFromCurrentDef();

        // The trackball is aligned with the def's rotation so that the next OnTrackball compares
        // against the def's own values.
        item.itemParent.rotation = Quaternion.identity;
        trackballTransform.eulerAngles = CurrentDef.uiRotation;
        UpdateSelectedColors();

        // Runs on SYBEVAN.instance rather than this window.
        SYBEVAN.instance.StartCoroutine(ReinstantiateObjectPreview());
    }

    /// <summary>
    /// Inverse of the slider handlers. The value ranges are scale 0..500, X position -60..60, Y
    /// position -80..80 and each rotation axis 0..360, each mapped onto the slider's 0..1.
    /// </summary>
    void UpdateSlidersFromCurrentDef()
    {
        float value = SharedUtils.Map(CurrentDef.uiScale, 0f, 500f, 0f, 1f);
        item.sliderScale.value = value;

        value = SharedUtils.Map(CurrentDef.uiPosition.x, -60f, 60f, 0f, 1f);
        item.sliderPosX.value = value;

        value = SharedUtils.Map(CurrentDef.uiPosition.y, -80f, 80f, 0f, 1f);
        item.sliderPosY.value = value;

        value = SharedUtils.Map(CurrentDef.uiRotation.x, 0f, 360f, 0f, 1f);
        item.sliderRotX.value = value;

        value = SharedUtils.Map(CurrentDef.uiRotation.y, 0f, 360f, 0f, 1f);
        item.sliderRotY.value = value;

        value = SharedUtils.Map(CurrentDef.uiRotation.z, 0f, 360f, 0f, 1f);
        item.sliderRotZ.value = value;
    }
    /// <summary>
    /// "N0" prints each value with no decimals.
    /// </summary>
    void UpdateInfoFromCurrentDef()
    {
        item.labelInfo.text = string.Format("X:{0} Y:{1} Scale:{2} RX:{3} RY:{4} RZ:{5}", 
            CurrentDef.uiPosition.x.ToString("N0"), 
            CurrentDef.uiPosition.y.ToString("N0"),
            CurrentDef.uiScale.ToString("N0"),
            CurrentDef.uiRotation.x.ToString("N0"), 
            CurrentDef.uiRotation.y.ToString("N0"),
            CurrentDef.uiRotation.z.ToString("N0"));
    }
    /// <summary>
    /// Clears the old preview, pushes the edits into the chart def and waits for GetModel to build
    /// the model under itemParent with default color IDs. The new first child then becomes
    /// itemObject, and UpdateObjectPreview applies the real colors and pose.
    /// </summary>
    IEnumerator ReinstantiateObjectPreview()
    {
        foreach (Transform cChild in item.itemParent)
        {
            GameObject.Destroy(cChild.gameObject);
        }

        CurrentDef.UpdateOriginalDef();
        yield return SYBEVAN.instance.StartCoroutine(SharedUtils.GetModel(item.itemParent.gameObject, null, null, CurrentDef.originalDef, "2965", "2965", "2965", "2965", true, true, true, null));

        item.itemObject = item.itemParent.GetChild(0).gameObject;

        UpdateObjectPreview();
    }
    /// <summary>
    /// Does nothing until a preview exists. The model is pushed back by 1000 along z, so a
    /// uiPosition of (10, 20, 0) places it at (10, 20, -1000), and it is scaled uniformly by
    /// uiScale.
    /// </summary>
    void UpdateObjectPreview()
    {
        if (item.itemObject != null)
        {
            // Dens carry no color sets, so they keep their model colors.
            if (CurrentCat != Category.Den)
                SharedUtils.ChangeColor(item.itemObject, CurrentColorSet[0], CurrentColorSet[1], CurrentColorSet[2], CurrentColorSet[3]);
            item.itemObject.transform.localPosition = CurrentDef.uiPosition + Vector3.forward * -1000;
            item.itemObject.transform.localEulerAngles = CurrentDef.uiRotation;
            item.itemObject.transform.localScale = SharedUtils.One * CurrentDef.uiScale;
        }
    }

    /// <summary>
    /// Turns the slider value back into a scale in 0..500 and flags the def for Save Icon. The
    /// other slider handlers follow the same pattern for their own axis and range.
    /// </summary>
    void OnSliderScale()
    {
        if (CurrentDef == null)
            return;

        CurrentDef.uiScale = SharedUtils.Map(item.sliderScale.value, 0f, 1f, 0f, 500f);
        CurrentDef.wasModified = true;

        UpdateObjectPreview();
        UpdateInfoFromCurrentDef();
    }
    /// <summary>
    /// Sets position x from the slider over -60..60.
    /// </summary>
    public void OnSliderPosX()
    {
        if (CurrentDef == null)
            return;

        CurrentDef.uiPosition.x = SharedUtils.Map(item.sliderPosX.value, 0f, 1f, -60f, 60f);
        CurrentDef.wasModified = true;

        UpdateObjectPreview();
        UpdateInfoFromCurrentDef();
    }
    /// <summary>
    /// Sets position y from the slider over -80..80.
    /// </summary>
    public void OnSliderPosY()
    {
        if (CurrentDef == null)
            return;

        CurrentDef.uiPosition.y = SharedUtils.Map(item.sliderPosY.value, 0f, 1f, -80f, 80f);
        CurrentDef.wasModified = true;

        UpdateObjectPreview();
        UpdateInfoFromCurrentDef();
    }

    /// <summary>
    /// Rotation handlers map the slider onto 0..360 degrees for one axis each.
    /// </summary>
    public void OnSliderRotX()
    {
        if (CurrentDef == null)
            return;

        CurrentDef.uiRotation.x = SharedUtils.Map(item.sliderRotX.value, 0f, 1f, 0f, 360f);
        CurrentDef.wasModified = true;

        UpdateObjectPreview();
        UpdateInfoFromCurrentDef();
    }
    public void OnSliderRotY()
    {
        if (CurrentDef == null)
            return;

        CurrentDef.uiRotation.y = SharedUtils.Map(item.sliderRotY.value, 0f, 1f, 0f, 360f);
        CurrentDef.wasModified = true;

        UpdateObjectPreview();
        UpdateInfoFromCurrentDef();
    }
    public void OnSliderRotZ()
    {
        if (CurrentDef == null)
            return;

        CurrentDef.uiRotation.z = SharedUtils.Map(item.sliderRotZ.value, 0f, 1f, 0f, 360f);
        CurrentDef.wasModified = true;

        UpdateObjectPreview();
        UpdateInfoFromCurrentDef();
    }

    /// <summary>
    /// Colors each swatch i from slot i of the current set. The set therefore needs at least as
    /// many entries as there are swatches, and each ID must resolve to a ColorDef.
    /// </summary>
    void UpdateSelectedColors()
    {
        if (CurrentCat == Category.Den)
            return;

        for (int i = 0; i < colorSelection.selectedColors.Length; i++)
        {
            colorSelection.selectedColors[i].sprite1.color = ChartDataObject<ColorDef, ColorChartData>.GetDefWithDefID(CurrentColorSet[i], true).primaryColor;
        }
        UpdateObjectPreview();
    }

    /// <summary>
    /// Replaces the slot chosen by SetColorSelectionIndex with the picked color's defID.
    /// </summary>
    public void SetSelectedColor(UI_ItemEditor_Btn_ColorSelect inColor)
    {
        if (colorSelection.currentSelection != null)
            colorSelection.prevSelection = colorSelection.currentSelection;
        if (colorSelection.prevSelection != null)
            colorSelection.prevSelection.SetSelected(false);
        colorSelection.currentSelection = inColor;
        colorSelection.currentSelection.SetSelected(true);

        CurrentColorSet[_currentColorSelectionIndex] = inColor.colorDef.defID;
        // Both flags are set, so a color pick is sent by Save Icon as well as by Save Color.
        CurrentDef.wasModified = true;
        CurrentDef.colorsModified = true;

        UpdateSelectedColors();
    }

    /// <summary>
    /// Empty input clears the filter. All three caches are dropped so that the next access rebuilds
    /// every category with the new filter.
    /// </summary>
    public void SearchItems()
    {
        Dbg.LogError("SearchForItem containing " + itemSelection.inputSearch.value);
        _searchString = itemSelection.inputSearch.value != string.Empty ? itemSelection.inputSearch.value.ToLower() : null;
        _avatarAccessories = null;
        _denAccessories = null;
        _dens = null;
        itemSelection.spawnedButtons.Clear();
        ClearGrid(itemSelection.grid);
        StartCoroutine(BuildItemSelectionButtons());
    }

    /// <summary>
    /// Copy and paste only log.
    /// </summary>
    public void BtnClicked_CopyItemValues()
    {
        Dbg.LogError("Copy Item Values ED!");
    }
    public void BtnClicked_PasteItemValues()
    {
        Dbg.LogError("Paste Item Values ED!");
    }
    #endregion
}
