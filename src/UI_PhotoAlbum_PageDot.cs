/*
 * Acts as one page-indicator dot. Setup links it to the album window and a page number, and
 * SetSelected shows its highlight. Clicking an unselected dot asks the window to go to that page.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_PhotoAlbum_PageDot : ManagedBehaviour {

    public GameObject groupSelected;
    private UI_Window_PhotoAlbum mainWindow;
    private int pageNumber;
    public void SetSelected(bool inBool)
    {
        SharedUtils.SetActiveUI(groupSelected, inBool);
    }
    public void OnClick()
    {
        // The highlight's active state stands for the current page, so clicking the current dot
        // does nothing.
        if(!groupSelected.activeSelf)
        mainWindow.GoToPage(this.pageNumber);
    }
    public void Setup(UI_Window_PhotoAlbum inWindow, int inPageNumber)
    {
        mainWindow = inWindow;
        pageNumber = inPageNumber;
    }
}
