using UnityEngine;

public class DebugChartData : ChartDataObject<DebugDef, DebugChartData> 
{
	public static int GetIntWithDefID(string defID, int valueInReleaseMode)
	{
		#if UNITY_EDITOR
		DebugDef def = GetDefWithDefID(defID);
		if(def != null)
		{
			return def.intValue;
		}
		else
		{
			Dbg.LogError("Failed to find DebugDef " + defID);
			return valueInReleaseMode;
		}
		#else
		return valueInReleaseMode;
		#endif
	}
	
	public static float GetFloatWithDefID(string defID, float valueInReleaseMode)
	{
		#if UNITY_EDITOR
		DebugDef def = GetDefWithDefID(defID);
		if(def != null)
		{
			return def.floatValue;
		}
		else
		{
			Dbg.LogError("Failed to find DebugDef " + defID);
			return valueInReleaseMode;
		}
		#else
		return valueInReleaseMode;
		#endif
	}
	
	public static string GetStringWithDefID(string defID, string valueInReleaseMode)
	{
		#if UNITY_EDITOR
		DebugDef def = GetDefWithDefID(defID);
		if(def != null)
		{
			return def.stringValue;
		}
		else
		{
			Dbg.LogError("Failed to find DebugDef " + defID);
			return valueInReleaseMode;
		}
		#else
		return valueInReleaseMode;
		#endif
	}
	
	public static bool GetBoolWithDefID(string defID, bool valueInReleaseMode)
	{
		#if UNITY_EDITOR
		DebugDef def = GetDefWithDefID(defID);
		if(def != null)
		{
			return def.boolValue;
		}
		else
		{
			Dbg.LogError("Failed to find DebugDef " + defID);
			return valueInReleaseMode;
		}
		#else
		return valueInReleaseMode;
		#endif
	}
}
