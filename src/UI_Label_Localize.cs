/*
 * On managed start, sets the label to the localized string for defId; Reset picks up the attached
 * UILabel.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Label_Localize : ManagedBehaviour {
    public UILabel label;

	[RootSelector("Def Name", "LocalizationChartData")]
	public string defId;
	
	public override void MStart() {
		base.MStart();
		label.text = LocalizationChartData.GetString(defId);
	}
	
	private void Reset() {
		label = GetComponent<UILabel>();
	}
}
