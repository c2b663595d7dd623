/*
 * One category tab in the sound mixer's category list. Setup labels the tab, names its GameObject
 * after the label, and links it to the parent window. The tab whose id is "All" makes itself the
 * selected tab. The selection is stored only in the parent's SelectedButton. Each tab polls that
 * value every frame to show its selected sprite and font colour, and OnClick updates the selection
 * and then closes windowToClose.
 */
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_MixerCat : ManagedBehaviour {
	public string id;
	public UILabel labelSortButton;
	public GameObject spriteSelected;
	
	private UI_Window_SoundMixer_Categories _sortListParent;
	public UI_Window_SoundMixer_Categories sortListParent {  get { return _sortListParent; } }

	public UIWidget buttonBackgroundWidget;
	
	public string windowToClose;
	
	private Color selectedFontColor = SharedUtils.SetColor(53f, 65f, 86f);
	private Color unselectedFontColor = SharedUtils.SetColor(43f, 80f, 124f);

	
	public void Setup(string inLabelText, string inID, UI_Window_SoundMixer_Categories inParent)
	{
		labelSortButton.text = inLabelText;
		gameObject.name = inLabelText;
		id = inID;
		
		_sortListParent = inParent;
		
		// Makes "All" the default selection as soon as that tab is set up.
		if(inID == "All")
		{
			_sortListParent.SetSelectedButton(this);
		}
	}
	
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		// Check if this button should be selected
		bool shouldSelect = _sortListParent.SelectedButton == this;
		
		// Set the selected Sprite
		SharedUtils.SetActiveUI(spriteSelected, shouldSelect);
		
		// Set Font Color
		if(shouldSelect)
		{
			// The colour is compared before assigning so that the label is not rewritten on every
			// frame.
			if (labelSortButton.color != selectedFontColor)
				{
				labelSortButton.color = selectedFontColor;
				}
		}
		else
		{
			if (labelSortButton.color != unselectedFontColor)
				{
				labelSortButton.color = unselectedFontColor;
				}
		}
	}
	
	public void OnClick()
	{
		
		sortListParent.SetSelectedButton(this);

        // The window is closed only if it exists; a missing name is just logged.
        if (WindowManager.GetWindow(windowToClose) != null) { 
		    WindowManager.CloseWindow(windowToClose);
        }
        else {
            Dbg.Log("Window Name Does Not Exist!");
        }
	}
}
