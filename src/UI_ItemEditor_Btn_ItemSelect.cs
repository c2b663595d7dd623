/*
 * Item-list entry for the item editor: Setup stores the def and editor, and a click passes this
 * button to SetSelectedItem.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_ItemEditor_Btn_ItemSelect : ManagedBehaviour {

	/// <summary>
	/// This field hides the inherited Component.name, so name.text and name.name refer to the
	/// label.
	/// </summary>
	public UILabel name;
	public GameObject groupSelected;
	
	public UI_Window_ItemEditor.ItemEditorDef itemDef;

	private UI_Window_ItemEditor itemEditor;
	
	public void Setup(string inName, UI_Window_ItemEditor inItemEditor, UI_Window_ItemEditor.ItemEditorDef inItemDef){
		name.text = inName;
		name.name = inName;
		itemEditor = inItemEditor;
		itemDef = inItemDef;
	}
	
	public void BtnClicked(){
		itemEditor.SetSelectedItem(this);
	}
	
	public void SetSelected(bool inValue){
		SharedUtils.SetActiveUI( groupSelected, inValue);
		if(inValue)
			Dbg.LogWarning("Selected Item "+name.text);
	}
}
