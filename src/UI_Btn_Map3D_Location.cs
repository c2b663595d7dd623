using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Map3D_Location : ManagedBehaviour
{
	public UI_Window_Map3D.EButtonType type;
	public UI_Window_Map3D.EBuildings building;
	public UI_Window_Map3D.ELands land;
	public Transform transformBuildingName;
	[RootSelector("Level ID", "LevelChartData")]
	public string levelID;
	public float iconHeight = 42f;

	public override void MAwake()
	{
		base.MAwake();

		//Default disabled
		TweenColor tween = gameObject.AddComponent<TweenColor>();
		tween.duration = 0.2f;
		tween.enabled = false;

		//Find game object inside to put in right position in UI Widget
		transformBuildingName = transform.FindChild("labelParent");

		if (transformBuildingName != null)
		{
			//This bad bad bad bad bad, but this is a attemp to clean sample ui items 
			for(int i = 0; i < transformBuildingName.childCount; i++)
			{
				Transform t = transformBuildingName.GetChild(i);
				Destroy(t.gameObject);
			}
		}
		else
		{
			Dbg.Log("Can't Find Label Parent");
		}
		
	}
}
