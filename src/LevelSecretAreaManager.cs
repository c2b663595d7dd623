/*
 * Keeps a scene's secret areas, set up in the inspector, and makes the enabled manager reachable
 * through a static field for lookups by area id. Lookups scan the list in order, so the first
 * entry that passes the checks wins.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelSecretArea
{
    public string					areaID;
    public LevelSecretAreaType      type;
    [RootSelector("Avatar ID", "AvatarChartData", false, false)]
	public string					avatarID;
    [RootSelector("Level ID", "LevelChartData", false, false)]
    public string                   levelID;
    public Transform				entryPoint;
    public Transform				exitPoint;
    public GameObject				entryAnimation;
	public string					avatarAnimation = "Slide";
}

[ManagedBehaviourManager("LevelManager")]
public class LevelSecretAreaManager : ManagedBehaviour
{
    /// <summary>
    /// Set on enable and cleared on disable; null while no manager is enabled.
    /// </summary>
    public static LevelSecretAreaManager instance;
	public List<LevelSecretArea>        areas = new List<LevelSecretArea> ();

	public override void MOnEnable()
	{
		instance = this;
	}

	public override void MOnDisable()
	{
		instance = null;
	}

	public string GetSecretAreaAvatarID(string inAreaID)
	{
		for(int i=0; i<this.areas.Count; ++i)
		{
			if(this.areas[i].areaID == inAreaID)
			{
				return this.areas[i].avatarID;
			}
		}
		// No matching area gives the string "-1" rather than null.
		return "-1";
	}

    /// <summary>
    /// Entries with a matching id are skipped unless inForce is set or the local avatar's defID
    /// equals their avatarID, so the scan goes on to later entries with the same id. An
    /// AnimatedExit entry without an entryAnimation returns null.
    /// </summary>
    public LevelSecretArea GetSecretAreaObjectWithID(string inAreaID, bool inForce = false)
	{
		for(int i=0; i<this.areas.Count; ++i)
		{
			if(this.areas[i].areaID == inAreaID)
            {

                if(inForce || Avatar_Local.instance.info.defID == this.areas[i].avatarID)
				{
                    if (this.areas[i].type == LevelSecretAreaType.AnimatedExit && this.areas[i].entryAnimation == null)
                    {
                        Dbg.LogError("LevelSecretAreaManager: areaID " + inAreaID + " is missing its entryAnimation");
                        return null;
                    }

                    return this.areas[i];

                }
			}
		}
        Dbg.LogError("LevelSecretAreaManager: Unable to find areaID " +inAreaID + " for: " + Avatar_Local.instance.actor.avatarDef.defName);
        return null;
	}

    



}
