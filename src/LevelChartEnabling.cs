/*
 * At start, looks up levelID in the level chart: if it is found, the enabled references are
 * activated and the disabled ones deactivated, and if not, an error is logged and both states
 * flip. With an empty enabled array, this component's own GameObject is toggled instead, and the
 * disabled array is still processed. Null slots in either array are skipped.
 */
using UnityEngine;

public class LevelChartEnabling : ManagedBehaviour
{
	[RootSelector("Level ID", "LevelChartData")]
	public string levelID;
	public GameObject[] gameObjectReferencesEnabled;
	public GameObject[] gameObjectReferencesDisabled;
	

	//---------------------------
	public override void MStart()
	{
		base.MStart();
		var inDef = LevelChartData.GetDefWithDefID(levelID);
		bool active = true;
		if(inDef == null)
		{
			Dbg.LogError("Failed to find def " + gameObject.name, gameObject);
			active = false;
		}
		if(gameObjectReferencesEnabled.Length == 0)
		{
			SharedUtils.SetActive(gameObject, active);
		}
		
		if(gameObjectReferencesEnabled.Length > 0)
		{
			for(int i = 0; i < gameObjectReferencesEnabled.Length; i++)
			{
				GameObject go = gameObjectReferencesEnabled[i];
				if(go != null)
				{
					SharedUtils.SetActive(go, active);
				}
			}
		}

		if(gameObjectReferencesDisabled.Length > 0)
		{
			for(int i = 0; i < gameObjectReferencesDisabled.Length; i++)
			{
				GameObject go = gameObjectReferencesDisabled[i];
				if(go != null)
				{
					SharedUtils.SetActive(go, !active);
				}
			}
		}
	}
}
