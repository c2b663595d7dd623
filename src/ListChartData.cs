using System.Collections.Generic;

public class ListChartData : ChartDataObject<ListDef, ListChartData>
{
	/// <summary>
	/// The list's refs (def IDs of its refsChart), or null when there is no such list.
	/// </summary>
	public static List<string> GetListWithDefID(string inDefID)
	{
		ListDef def = GetDefWithDefID(inDefID, true);
		return def != null ? def.refs : null;
	}

	public static List<string> GetStringListWithDefID(string inDefID)
	{
		ListDef def = GetDefWithDefID(inDefID, true);
		return def != null ? def.strings : new List<string>();
	}

	/// <summary>
	/// The defs that the list's refs name in inDefIDDict, in list order; unknown refs are left out.
	/// </summary>
	public static List<T> GetGenericListWithDefID<T>(Dictionary<string, T> inDefIDDict, string inDefID)
	{
		List<T> result = new List<T>();
		List<string> refs = GetListWithDefID(inDefID);
		if (refs == null || inDefIDDict == null) return result;
		for (int i = 0; i < refs.Count; i++)
		{
			T def;
			if (inDefIDDict.TryGetValue(refs[i].ToLower(), out def)) result.Add(def);
		}
		return result;
	}
}
