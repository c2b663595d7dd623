/*
 * One swatch in the item editor's colour list: Setup tints sprite1 and stores the editor and
 * ColorDef, and a click hands this swatch to the editor, which shows or hides its highlight
 * through SetSelected.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_ItemEditor_Btn_ColorSelect : UIColorWheelSpriteButton {

	private UI_Window_ItemEditor itemEditor;
	public GameObject groupSelected;
	public UILabel labelName;
	public ColorDef colorDef;

	public void Setup(Color inColor, string inName, UI_Window_ItemEditor inItemEditor, ColorDef inColorDef){
		sprite1.color = inColor;
		itemEditor = inItemEditor;
		labelName.text = inName;
		labelName.name = inName;
		colorDef = inColorDef;
	}

	public void BtnClicked(){
		itemEditor.SetSelectedColor(this);
	}

	public void SetSelected(bool inValue){
		SharedUtils.SetActiveUI( groupSelected, inValue);
		Dbg.LogError("Selected Color "+labelName.text);
	}
}
