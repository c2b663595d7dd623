/*
 * Debug list entry: Setup stores a level def ID and shows that def's name, and a click teleports
 * to the stored level through LevelManager.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Dbg_LevelItem : ManagedBehaviour
{
	private string levelDefID;
	public UILabel label;
	
	public void BtnClicked()
	{
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel(levelDefID);
	}
	
	public void Setup(string inLevelDefID)
	{
		levelDefID = inLevelDefID;
		LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(levelDefID);
		label.text = levelDef.defName;
	}
}
