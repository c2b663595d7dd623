/*
 * Den picker entry whose label text is both what it shows and the den name passed to LoadDenLevel
 * on click.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_EpicDenSelection : ManagedBehaviour
{
	public UILabel uiLabel;
	public void Setup(string inName)
	{
		uiLabel.text = inName;
	}
	
	public void BtnClicked()
	{
		SingletonManagerBase<LevelManager>.instance.LoadDenLevel(uiLabel.text, false);
	}
}
