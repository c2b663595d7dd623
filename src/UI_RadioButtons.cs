/*
 * Records the selected radio option by index and asks the create-username window to refresh its
 * input data; DeselectAll calls Deselect on every listed button.
 */
using UnityEngine;
using System.Collections.Generic;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_RadioButtons : ManagedBehaviour {

	public int selectedRadioButton;
	public List<UI_Btn_Radio> _buttons = new List<UI_Btn_Radio>();

	public void SetSelected(int inIndex) {
		Dbg.Log("Radio Button # " +inIndex+ " selected");
		selectedRadioButton = inIndex;
		UI_Window_CreateUsername.instance.UpdateInputData ();
	}

	public void DeselectAll() {
		for (int i = 0; i < _buttons.Count; i++) {
			_buttons[i].Deselect();
		}
	}
}
