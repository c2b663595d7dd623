/*
 * Wraps the chart of GlobalDef values. Static getters read one def by ID and fall back to a
 * default when it is missing, and Init reads the recycle defaults and the word lists through them.
 * The recycle defaults are static, so every user of the class shares their values.
 */
using System.Collections;
using System.Collections.Generic;

public class GlobalChartData : ChartDataObject<GlobalDef, GlobalChartData>
{
	public static float DEFAULT_RECYCLE_GEMS_PERCENT = 0.5f;
	public static int DEFAULT_RECYCLE_SAPPHIRES_MULTIPLIER = 1;

	public List<string> SuperNaughtyWords = new List<string>();
	public List<string> CustomKeyboardLanguageList = new List<string>();

	/// <summary>
	/// Reads the recycle defaults and the comma separated word and language lists from their defs.
	/// </summary>
	public IEnumerator Init()
	{
		// Each default is overwritten only when its def exists; otherwise 0.5 and 1 remain.
		if (GetDefWithDefID(GlobalDefDefines.DEFAULTRECYCLEGEMSPERCENTAGE) != null) DEFAULT_RECYCLE_GEMS_PERCENT = GetFloatWithDefID(GlobalDefDefines.DEFAULTRECYCLEGEMSPERCENTAGE);
		if (GetDefWithDefID(GlobalDefDefines.DEFAULTRECYCLESAPPHIRESMULTIPLIER) != null) DEFAULT_RECYCLE_SAPPHIRES_MULTIPLIER = GetIntWithDefID(GlobalDefDefines.DEFAULTRECYCLESAPPHIRESMULTIPLIER);
		SuperNaughtyWords = SplitList(GlobalDefDefines.CHAT_SUPERNAUGHTYWORDS);
		CustomKeyboardLanguageList = SplitList(GlobalDefDefines.CUSTOMKEYBOARD);
		yield break;
	}

	private static List<string> SplitList(string inDefID)
	{
		List<string> list = new List<string>();
		// A missing def gives an empty string, and so an empty list.
		foreach (string s in GetStringWithDefID(inDefID, string.Empty).Split(','))
		{
			// Entries are trimmed and lower-cased, and empty ones are dropped; for example, " Foo,
			// ,bar" gives foo and bar.
			if (s.Trim().Length > 0) list.Add(s.Trim().ToLower());
		}
		return list;
	}

	public static int GetIntWithDefID(string inDefID, int inDefault = 0)
	{
		GlobalDef def = GetDefWithDefID(inDefID);
		return def != null ? def.intValue : inDefault;
	}

	public static float GetFloatWithDefID(string inDefID, float inDefault = 0f)
	{
		GlobalDef def = GetDefWithDefID(inDefID);
		return def != null ? def.floatValue : inDefault;
	}

	public static string GetStringWithDefID(string inDefID, string inDefault = "")
	{
		GlobalDef def = GetDefWithDefID(inDefID);
		return def != null ? def.stringValue : inDefault;
	}

	public static bool GetBoolWithDefID(string inDefID, bool inDefault = false)
	{
		GlobalDef def = GetDefWithDefID(inDefID);
		return def != null ? def.boolValue : inDefault;
	}
}
