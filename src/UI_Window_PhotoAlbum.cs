/*
 * Builds a paged photo album from the pictures that UI_Window_JamCam loads, puts each photo button
 * into a page grid, and lets the player view, select and delete photos. InitPhotos rebuilds
 * everything: old photos and pages are destroyed, then pages, photo buttons and page dots are
 * spawned and the view is centred on page 0. Photo buttons report selection changes back through
 * AddToSelectedItemList and RemoveFromSelectedItemList, which keep _selectedPhotoList and the
 * delete button label in step. The static activePhotos count decides, on every MUpdate, whether
 * the empty-album group or the photo group is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_PhotoAlbum : UIWindow
{
    public UIScrollView scrollView;
    public UI_PhotoAlbum_Page photoAlbumPagePrefab;
    public UI_Btn_PhotoAlbum_Item photoItemPrefab;
    /// <summary>
    /// Album pages created so far; each entry is the UIGrid on a spawned page, and photos are
    /// parented to these grids by index.
    /// </summary>
    int _photosAvailable;
    private List<UI_Btn_PhotoAlbum_Item> _photoList = new List<UI_Btn_PhotoAlbum_Item>();
    private List<UI_Btn_PhotoAlbum_Item> _selectedPhotoList = new List<UI_Btn_PhotoAlbum_Item>();
    private List<UIGrid> _albumPages = new List<UIGrid>();

    /// <summary>
    /// Number of page grids SpawnPhotos makes sure exist; it must cover every saved picture at
    /// photosPerPage per page.
    /// </summary>
    public static int albumPages = 1;
    public static int photosPerPage = 6;
    public GameObject groupNoPhotos;
    public GameObject groupPhotos;

    public UILabel labelSelectAll;
    public UIGrid albumGrid;

    public UICenterOnChild centerOnChild;
    public static int activePhotos;

    bool _selectAll = false;

    [System.Serializable]
    public class PageDots
    {
        public UI_PhotoAlbum_PageDot pageDotObject;
        public UIGrid pageDotGrid;
        public List<UI_PhotoAlbum_PageDot> _pageDotList = new List<UI_PhotoAlbum_PageDot>();
    }
    [SerializeField] PageDots pageDots;
    int pageCount;

    public GameObject groupDefault;
    public GameObject groupDelete;

    public enum AlbumMode { Default, Delete }
    public AlbumMode mode;

    [System.Serializable]
    public class DeleteMode
    {
        public UIButton buttonDelete;
        public UILabel labelDeleteButton;
    }
    [SerializeField] DeleteMode deleteMode;

    [System.Serializable]
    public class Focus
    {
        public UIWindow windowFocus;
        public UITexture textureFocus;
    }
    [SerializeField] Focus focus;

    /// <summary>
    /// The album is rebuilt on every open, so photos taken or deleted since the last visit are
    /// shown.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();

        InitPhotos();

        UI_HUD.instance.TweenOut();

        if (AnalyticsManager.instance != null)
        {
            var value = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17471");
            AnalyticsManager.instance.AJEvent(value);
        }
    }

    public void InitPhotos()
    {
        // Photos must be cleared before pages, because ClearPhotos reaches the photo objects
        // through _albumPages and also empties _photoList.
        ClearPhotos();
        ClearPages();
        SpawnPhotos();
        SpawnPageDots();
        mode = AlbumMode.Default;
        GoToPage(0);
    }

    protected override void OnClose()
    {
        base.OnClose();

        UI_HUD.instance.TweenIn();
        DeselectAll();
    }

    /// <summary>
    /// Runs every update, so the visible groups follow mode and activePhotos without explicit
    /// refresh calls.
    /// </summary>
    public override void MUpdate()
    {
        base.MUpdate();
        SharedUtils.SetActiveUI(groupDefault, mode == AlbumMode.Default);
        SharedUtils.SetActiveUI(groupDelete, mode == AlbumMode.Delete);
        SharedUtils.SetActiveUI(groupNoPhotos, activePhotos == 0);
        SharedUtils.SetActiveUI(groupPhotos, activePhotos > 0);
    }

    public override void MOnDisable()
    {
        base.MOnDisable();
        ClearPhotos();
        ClearPages();
    }

    public override void MStart()
    {
        base.MStart();
        // Page dots follow the page that centerOnChild settles on.
        centerOnChild.onCenter += OnButtonCentered;
    }

    private void SpawnPhotos()
    {
        UI_Window_JamCam.LoadPhotos(true);

        // Only adds missing pages, so existing grids are reused when albumPages has not grown.
        while (_albumPages.Count < albumPages)
        {
            UI_PhotoAlbum_Page albumPage = SharedUtils.Instance(photoAlbumPagePrefab) as UI_PhotoAlbum_Page;
            albumPage.transform.parent = albumGrid.transform;
            albumPage.transform.localPosition = Vector3.zero;
            albumPage.transform.localScale = Vector3.one;
            albumPage.transform.localRotation = Quaternion.identity;
            UIGrid photoGrid = albumPage.gameObject.GetComponent<UIGrid>();
            photoGrid.repositionNow = true;
            _albumPages.Add(photoGrid);
        }

        activePhotos = 0;
        for (int i = 0; i < UI_Window_JamCam.picturesSaved.Length; i++)
        {
            // With 6 photos per page, picture 7 goes to page 1, so _albumPages must already hold
            // at least 2 grids or the index lookup throws.
            int gridIndex = i / photosPerPage;

            UI_Btn_PhotoAlbum_Item photo = SharedUtils.Instance(photoItemPrefab) as UI_Btn_PhotoAlbum_Item;
            photo.transform.parent = _albumPages[gridIndex].gameObject.transform;
            photo.transform.localPosition = Vector3.zero;
            photo.transform.localScale = Vector3.one;
            photo.transform.localRotation = Quaternion.identity;
            photo.Setup(this, i);
            _photoList.Add(photo);
        }

        if (albumPages > 1)
        {
            scrollView.ResetPosition();
        }

        RepositionGrids();

        // A delayed second centring gives the grids flagged with repositionNow time to lay out
        // before the view snaps to page 0.
        Invoke("CenterOnFirstPage", 0.2f);
    }

    private void ClearPages()
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (int i = _albumPages.Count - 1; i >= 0; i--)
        {
            UIGrid grid = _albumPages[i];
            _albumPages.RemoveAt(i);
            Destroy(grid.gameObject);
        }
    }

    private void ClearPhotos()
    {
        for (int i = 0; i < _albumPages.Count; i++)
        {
            Transform gridRoot = _albumPages[i].transform;
            // Unity's Destroy takes effect at the end of the frame, so the children stay indexable
            // while this loop runs.
            var childCount = gridRoot.childCount;
            for (int j = 0; j < childCount; j++)
            {
                Transform child = gridRoot.GetChild(j);
                Destroy(child.gameObject);
            }
        }

        _photoList.Clear();
    }

    public void BtnClicked_DeletePhotos()
    {
        mode = AlbumMode.Delete;

        List<int> deletedPhotoIndexes = new List<int>();

        for (int i = 0; i < _selectedPhotoList.Count; i++)
        {
            UI_Btn_PhotoAlbum_Item selectedPhoto = _selectedPhotoList[i];

            int index = selectedPhoto.index;

            // The file name is pictureName followed by the photo index.
            if (SharedUtils.Delete(UI_Window_JamCam.pictureName + _selectedPhotoList[i].index))
            {
                Dbg.LogWarning("Deleted photo " + index + " successfully");
                // activePhotos falls only when the file delete succeeds.
                activePhotos--;
            }
            else
            {
                Dbg.LogError("Failed to delete photo: " + index);
            }

            // Whether or not the file delete worked, the texture is cleared and the index is
            // passed on. BtnClicked_SelectAll skips buttons with no texture, so these items can no
            // longer be selected.
            selectedPhoto.texturePhoto.mainTexture = null;
            deletedPhotoIndexes.Add(index);
        }

        UI_Window_JamCam.DeletePhotos(deletedPhotoIndexes);

        DeselectAll();
        RepositionGrids();
        // Emptying the list after DeselectAll resets the delete label to a count of 0 and disables
        // the delete button.
        _selectedPhotoList.Clear();
        UpdateSelectedItemCount();
    }

    public void BtnClicked_CancelDeletePhotos()
    {
        mode = AlbumMode.Default;

        _selectedPhotoList.Clear();
        DeselectAll();
    }

    public void FocusImage(Texture inTexture)
    {
        focus.windowFocus.Open();

        focus.textureFocus.mainTexture = inTexture;

        SingletonManagerBase<AudioManager>.instance.PlaySound("20947");
    }

    public void AddToSelectedItemList(UI_Btn_PhotoAlbum_Item photo)
    {
        _selectedPhotoList.Add(photo);
        UpdateSelectedItemCount();
    }

    public void RemoveFromSelectedItemList(UI_Btn_PhotoAlbum_Item photo)
    {
        _selectedPhotoList.Remove(photo);
        UpdateSelectedItemCount();
    }

    private void UpdateSelectedItemCount()
    {
        string labelDeletePhotosLoc = LocalizationChartData.GetString("2594");
        // With 3 selected photos the label reads the localized text followed by " (3)"; the button
        // stays disabled at 0.
        deleteMode.labelDeleteButton.text = labelDeletePhotosLoc + " (" + _selectedPhotoList.Count + ")";
        deleteMode.buttonDelete.enabled = _selectedPhotoList.Count > 0;
    }

    public void BtnClicked_SelectAll()
    {
        // Toggles between selecting and deselecting every photo; the label switches between two
        // localized strings to match.
        _selectAll = !_selectAll;

        if (_selectAll)
        {
            for (int i = 0; i < _photoList.Count; i++)
            {
                // Already selected items and items whose texture was cleared by a delete are
                // skipped.
                if (!_photoList[i].isSelected && _photoList[i].texturePhoto.mainTexture != null)
                {
                    _photoList[i].SetSelected(true);
                }
            }
            labelSelectAll.text = LocalizationChartData.GetString("17626");
        }
        else
        {
            DeselectAll();
            labelSelectAll.text = LocalizationChartData.GetString("17627");
        }
    }

    public void DeselectAll()
    {
        for (int i = 0; i < _photoList.Count; i++)
        {
            if (_photoList[i].isSelected)
            {
                _photoList[i].SetSelected(false);
            }
        }

        // Resetting the toggle means the next Select All press selects again.
        _selectAll = false;
    }

    private void RepositionGrids()
    {
        for (int i = 0; i < _albumPages.Count; ++i)
        {
            _albumPages[i].repositionNow = true;
        }
    }

    private void SpawnPageDots()
    {
        ClearPageDots();

        // pageCount holds the last page index, not the number of pages: 3 pages give 2 and dots 0,
        // 1 and 2, while a single page gives 0 and no dots.
        pageCount = _albumPages.Count - 1;

        if (pageCount > 0)
        {
            for (int i = 0; i <= pageCount; i++)
            {
                UI_PhotoAlbum_PageDot pageDot = SharedUtils.Instance(pageDots.pageDotObject) as UI_PhotoAlbum_PageDot;
                pageDot.transform.parent = pageDots.pageDotGrid.transform;
                pageDot.transform.localPosition = Vector3.zero;
                pageDot.transform.localScale = Vector3.one;
                pageDot.transform.localRotation = Quaternion.identity;
                pageDot.Setup(this, i);
                pageDots._pageDotList.Add(pageDot);
            }
            pageDots.pageDotGrid.repositionNow = true;
        }
    }

    void OnButtonCentered(GameObject centeredPage)
    {
        // The bool cast is Unity's check that the object still exists.
        if ((bool)centeredPage)
        {
            ResetPageDots();
            UI_PhotoAlbum_Page page = centeredPage.GetComponent<UI_PhotoAlbum_Page>();
            // With one page there are no dots, so the dot lookup is skipped.
            if (pageCount > 0)
            {
                // pageNumber of the centred page must be a valid index into the dot list.
                pageDots._pageDotList[page.pageNumber].SetSelected(true);
            }
        }
    }

    void ResetPageDots()
    {
        for (int i = 0; i < pageDots._pageDotList.Count; i++)
        {
            pageDots._pageDotList[i].SetSelected(false);
        }
    }

    private void ClearPageDots()
    {
        // childCount is read on every pass, but Destroy is deferred, so every existing dot is
        // still reached.
        for (int i = 0; i < pageDots.pageDotGrid.transform.childCount; i++)
        {
            Transform child = pageDots.pageDotGrid.transform.GetChild(i);
            Destroy(child.gameObject);
        }

        pageDots._pageDotList.Clear();
    }

    void CenterOnFirstPage()
    {
        GoToPage(0);
    }

    public void GoToPage(int inPageNumber)
    {
        // inPageNumber must be an index into _albumPages.
        centerOnChild.CenterOn(_albumPages[inPageNumber].transform);
    }

    public void BtnClicked_OpenJamCam()
    {
        WindowManager.OpenWindow(id: "UI_Window_JamCam");
        Close();
    }
}
