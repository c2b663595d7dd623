/*
 * Unity asset holding a serializable list of PillBugsData.GameData entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PillBugsData_Scriptable : ScriptableObject {
	/// <summary>
	/// The initializer gives new instances an empty list, not null.
	/// </summary>
	public List<PillBugsData.GameData> gamedata = new List<PillBugsData.GameData> ();
}
