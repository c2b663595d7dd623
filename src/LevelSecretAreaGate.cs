/*
 * Holds the scene's secret areas and exposes the enabled gate through a static instance that is
 * cleared on disable. Both lookups scan the list in order and return the first entry that
 * qualifies.
 */
using System.Collections.Generic;
using UnityEngine;

[ManagedBehaviourManager("LevelManager")]
public class LevelSecretAreaGate : ManagedBehaviour {
	public static LevelSecretAreaGate	instance;
	public List<LevelSecretArea>		areas = new List<LevelSecretArea>();

	public override void MOnEnable() {
		instance = this;
	}
	public override void MOnDisable() {
		instance = null;
	}

	public string GetSecretAreaAvatarID(string inAreaID) {
        for (int a = 0; a < areas.Count; a++) {
            if (areas[a].areaID == inAreaID) {
				return areas[a].avatarID;
			}
		}

		// "-1" means no area has that ID.
		return "-1";
	}

	public LevelSecretArea GetSecretAreaObjectWithID(string inAreaID, bool inForce=false) {
		for (int a = 0; a < areas.Count; a++) {
			if (areas[a].areaID == inAreaID) {
				// Without inForce, an entry counts only if its avatarID equals the local avatar's
				// defID; otherwise the scan goes on, so a later entry with the same ID can still
				// match. An AnimatedExit entry without an entryAnimation logs an error and returns
				// null.
				if (inForce || Avatar_Local.instance.info.defID == areas[a].avatarID) {
					if (areas[a].type == LevelSecretAreaType.AnimatedExit && areas[a].entryAnimation == null) {
						Dbg.LogError("LevelSecretAreaGate: areaID " + inAreaID + " is missing its entryAnimation");
						return null;
					}
					return areas[a];
				}
			}
		}

		Dbg.LogError("LevelSecretAreaGate: Unable to find areaID " + inAreaID + " for: " + Avatar_Local.instance.actor.avatarDef.defName);
		return null;
	}
}
