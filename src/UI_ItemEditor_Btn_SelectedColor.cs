/*
 * One numbered current-colour slot showing two colours; a click passes number to the editor's
 * SetColorSelectionIndex.
 */
using FENSANOR.NGUI;
using UnityEngine;

public class UI_ItemEditor_Btn_SelectedColor : UIColorWheelSpriteButton {
	public UI_Window_ItemEditor itemEditor;
	public int number;

	public void SetColor(Color color1, Color color2){
		sprite1.color = color1;
		sprite2.color = color2;
	}
	
	public void BtnClicked(){
		Dbg.LogError("Selected Current Color Button # "+number);
		itemEditor.SetColorSelectionIndex(number);
	}
}
