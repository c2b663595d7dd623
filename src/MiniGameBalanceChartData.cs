/*
 * Each balance row holds one int and one float; the static getters return one of them, or a caller
 * default when the ID is missing, and GetMiniGameCostDef maps four minigame IDs to their cost
 * rows.
 */
using UnityEngine;

[System.Serializable]
public class MiniGameBalanceDef : BaseDef
{
	public int Int;
	public float Float;

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		Float		= LoadFloat("Float");
		Int			= LoadInt("Int");
	}
}

public class MiniGameBalanceChartData : ChartDataObject<MiniGameBalanceDef, MiniGameBalanceChartData>
{
	//-------------------------
	public static int GetIntWithDefID(string defID, int defaultValueIfDefNotFound = 0)
	{
		// A missing def returns 0 by default, which looks the same as a stored 0 unless the caller
		// passes a distinct default.
		MiniGameBalanceDef def = GetDefWithDefID(defID);
		if(def == null)
		{
			return defaultValueIfDefNotFound;
		}
		return def.Int;
	}

	//-------------------------
	public static float GetFloatWithDefID(string defID, float defaultValueIfDefNotFound = 0)
	{
		MiniGameBalanceDef def = GetDefWithDefID(defID);
		if(def == null)
		{
			return defaultValueIfDefNotFound;
		}
		return def.Float;
	}

	//--------------------------
	public static MiniGameBalanceDef GetMiniGameCostDef(string minigameID)
	{
		MiniGameBalanceDef def = null;
		// Any minigame ID other than these four cases returns null.
		switch(minigameID)
		{
			case "2931":
			{
				def = GetDefWithDefID("27778");
			}
			break;
			case "27649":
			{
				def = GetDefWithDefID("27781");
			}
			break;
			case "27763":
			{
				def = GetDefWithDefID("27782");
			}
			break;

			case "27764":
			{
				def = GetDefWithDefID("27775");
			}
			break;
		}
		return def;
	}
}
