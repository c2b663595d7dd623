/*
 * Shows one sort option in a sort list. Setup loads its icon from the image definition's bundle.
 * Each frame the button compares itself with the list's selected button to toggle its unselected
 * look and move its selection group, and a click makes it the list's selected button.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_SortItem : ManagedBehaviour
{
    private ImageDef _imageDef;
    public UITexture textureSortButton;
    public GameObject  groupUnselected;
    public UIWidget[]  SelectedWidgets;
    public GameObject  groupSelection;
    public bool        selected = false;
    private UI_SortList _sortListParent;

    /// <summary>
    /// Local position of the selection group while this button is not selected.
    /// </summary>
    private Vector3 selectionOffset = new Vector3(0,-20,0);

    public UI_SortList sortListParent { get { return _sortListParent; } }



    public void Setup(ImageDef inImageDef, string inName, UI_SortList inParent)
    {
        _imageDef = inImageDef;
        _sortListParent = inParent;

        base.gameObject.name = inName;

        SYBEVAN.instance.StartCoroutine(SetIcon());
    }

    private IEnumerator SetIcon()
    {
        Loading(true);

        Texture asset = null;
        string path = _imageDef.bundleID;

        yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, (Texture loadedAsset) =>
        {
            asset = loadedAsset;
        }));

        if (asset != null && textureSortButton != null)
        {
            textureSortButton.mainTexture = asset;
            textureSortButton.MakePixelPerfect();
        }

        Loading(false);
    }

    private void Loading(bool inLoading)
    {
    }

    public override void MUpdate()
    {
        base.MUpdate();
        // When the list has no selected button, selected keeps its current value.
        if (sortListParent.selectedButton != null)
        {
            selected = sortListParent.selectedButton == this;
        }

        SharedUtils.SetActiveUI(groupUnselected, !selected);

        if (!selected && groupSelection.transform.localPosition != selectionOffset)
            groupSelection.transform.localPosition = selectionOffset;
        else if (selected && groupSelection.transform.localScale != SharedUtils.Zero)
            groupSelection.transform.localPosition = SharedUtils.Zero;

    }

    public void OnClick()
    {
      sortListParent.SetSelectedButton(this, true);

    }


    public void SetDepth(int inIndex)
    {
        Dbg.Log("Set Sort Depth");
        // Later indices get lower depths: index 0 adds 1000 and index 2 adds 990, so a widget at
        // depth 3 becomes 993. The offset is added to each widget's existing depth rather than
        // replacing it.
        int ogDepth = 1000 + (inIndex * -5);
        for (int i = 0; i < SelectedWidgets.Length; i++)
        {
            SelectedWidgets[i].depth = ogDepth + SelectedWidgets[i].depth;
        }
    }
}
