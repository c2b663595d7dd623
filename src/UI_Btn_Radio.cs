/*
 * One option in a radio group. Selecting it clears the whole group through UI_RadioButtons, then
 * gives this button the selected colour, tween and groups, reports its index to the group and
 * plays a sound. Deselect restores the unselected colour and groups.
 */
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Radio : ManagedBehaviour {
	
	public UI_RadioButtons radioButtonsScript;
	
	public UILabel label;
	public GameObject groupLabel;
	
	public int index;
	public UITexture texture;
	
	public GameObject groupSelected;
	public GameObject groupUnselected;
	
	public void BtnClicked_Select()
	{
		// The group is cleared first so that this button's own selected look, set next, is the one
		// that remains.
		radioButtonsScript.DeselectAll();
		label.color = SharedUtils.SetColor(73,103,38);
		UIUtils.PlayTweenGroup(gameObject, 123);
		
		SharedUtils.SetActiveUI(groupSelected, true);
		SharedUtils.SetActiveUI(groupUnselected, false);
		
		radioButtonsScript.SetSelected(index);
		
		SingletonManagerBase<AudioManager>.instance.PlaySound("17929");
	}
	
	public void Deselect()
	{
		label.color = SharedUtils.SetColor(103,69,38);
		SharedUtils.SetActiveUI(groupSelected, false);
		SharedUtils.SetActiveUI(groupUnselected, true);
	}
}
