using System.Collections.Generic;

[System.Serializable]
public class AchievementsCategoryDef : BaseDef 
{
	public List<string> achievementsRefArray = new List<string>();
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		
		achievementsRefArray = LoadStringList("AchievementsCategoryRefArray");
	}
}
