/*
 * One cell in the photo album grid, showing the picture at its index in the camera's shared
 * pictureRoll; an index of -1 marks an empty cell. Setup assigns the texture only when it differs
 * and adds each newly shown non-null photo to the album's static activePhotos. In Default mode a
 * click focuses the photo, and in Delete mode it toggles the selection, which the album window
 * tracks in its selected list.
 */
using FENSANOR.NGUI;
using UnityEngine;


[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_PhotoAlbum_Item : ManagedBehaviour {
	public UITexture texturePhoto;
	public GameObject groupSelected;

	public bool isSelected;
	private UI_Window_PhotoAlbum mainWindow;
	
	private int _index = -1;
	public int index { get { return _index; } }
	
	public GameObject groupLoading;
	
	public void Setup(UI_Window_PhotoAlbum inWindow, int inIndex)
	{
		mainWindow = inWindow;
		_index = inIndex;
		gameObject.name = "Photo_"+ _index;
		
		if(_index == -1)
		{
			//Empty Button
			return;
		}
		
		// Comparing first means a repeated Setup with the same texture does not count the photo
		// twice.
		if(texturePhoto.mainTexture != UI_Window_JamCam.pictureRoll[_index])
		{
			texturePhoto.mainTexture = UI_Window_JamCam.pictureRoll[_index];
			
			if(texturePhoto.mainTexture != null)
			{
				UI_Window_PhotoAlbum.activePhotos++;
			}
		}
	}
	
	public void BtnClicked()
	{
		// Empty cells ignore clicks.
		if(texturePhoto.mainTexture == null)
		{
			return;
		}
		
		switch (mainWindow.mode)
		{
		case UI_Window_PhotoAlbum.AlbumMode.Default:
			mainWindow.FocusImage(texturePhoto.mainTexture);
			break;
		case UI_Window_PhotoAlbum.AlbumMode.Delete:
			SetSelected(!isSelected);
			break;
		}
	}
	
	public void SetSelected(bool inBool)
	{
		bool spriteValue = inBool;
		
		// The empty cell is always forced to unselected, which also removes it from the window's
		// selected list.
		if(_index == -1)
        {
			spriteValue = false;
		}
		
        SharedUtils.SetActiveUI(groupSelected, spriteValue);
		UIUtils.PlayTweenGroup(gameObject, 12);
		
		isSelected = spriteValue;
		
		if(spriteValue)
		{
			mainWindow.AddToSelectedItemList(this);
		}
		else
		{
			mainWindow.RemoveFromSelectedItemList(this);
		}
    }


    public void Loading(bool inBool) {
        SharedUtils.SetActiveUI(groupLoading, inBool);
    }
}
