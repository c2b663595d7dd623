using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One chart row. A column the chart lacks reads as empty, so the Load* helpers give their defaults.
/// </summary>
[Serializable]
public class CSVReaderItemBase
{
	public string sheetKey;

	[NonSerialized] private Dictionary<string, int> _columns;
	[NonSerialized] private string[] _values;

	public void Init(Dictionary<string, int> inColumns, string[] inValues)
	{
		_columns = inColumns;
		_values = inValues;
	}

	public virtual void LoadEntry()
	{
	}

	protected bool HasColumn(string inKey)
	{
		return _columns != null && _columns.ContainsKey(inKey);
	}

	protected string LoadString(string inKey)
	{
		int index;
		if (_columns == null || !_columns.TryGetValue(inKey, out index) || _values[index] == null) return string.Empty;
		return _values[index];
	}

	protected int LoadInt(string inKey)
	{
		string s = LoadString(inKey).Trim();
		int i;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		return (int)LoadFloat(inKey);
	}

	protected float LoadFloat(string inKey)
	{
		float f;
		return float.TryParse(LoadString(inKey).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
	}

	protected bool LoadBool(string inKey, bool inDefault = false)
	{
		string s = LoadString(inKey).Trim();
		if (s.Length == 0) return inDefault;
		return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("yes", StringComparison.OrdinalIgnoreCase);
	}

	protected DateTime LoadDate(string inKey)
	{
		DateTime d;
		return DateTime.TryParse(LoadString(inKey).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
	}

	/// <summary>
	/// "x,y,z" or "x|y|z"; missing parts are 0.
	/// </summary>
	protected Vector3 LoadVector3(string inKey)
	{
		float[] v = ParseFloats(LoadString(inKey), 3);
		return new Vector3(v[0], v[1], v[2]);
	}

	/// <summary>
	/// "RRGGBB", "RRGGBBAA" (with or without '#'), or "r,g,b[,a]" as 0-255 or 0-1. Empty is white.
	/// </summary>
	protected Color LoadColor(string inKey)
	{
		string s = LoadString(inKey).Trim().TrimStart('#');
		if (s.Length == 0) return Color.white;
		uint hex;
		if ((s.Length == 6 || s.Length == 8) && s.IndexOfAny(new char[] { ',', '|', '.' }) < 0 && uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hex))
		{
			if (s.Length == 6) hex = (hex << 8) | 0xFF;
			return new Color((hex >> 24) / 255f, ((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f);
		}
		float[] c = ParseFloats(s, 4);
		float scale = (c[0] > 1f || c[1] > 1f || c[2] > 1f || c[3] > 1f) ? 255f : 1f;
		if (s.Split(',', '|').Length < 4) c[3] = scale;
		return new Color(c[0] / scale, c[1] / scale, c[2] / scale, c[3] / scale);
	}

	protected List<string> LoadStringList(string inKey)
	{
		return LoadStringList(inKey, ',');
	}

	/// <summary>
	/// Splits the cell on inSeparator; blank items are dropped, so an empty cell gives an empty list.
	/// </summary>
	protected List<string> LoadStringList(string inKey, char inSeparator)
	{
		List<string> list = new List<string>();
		foreach (string item in LoadString(inKey).Split(inSeparator))
		{
			string t = item.Trim();
			if (t.Length > 0) list.Add(t);
		}
		return list;
	}

	/// <summary>
	/// A required list logs when its column is missing from the chart.
	/// </summary>
	protected List<string> LoadStringList(string inKey, bool inRequired)
	{
		if (inRequired && !HasColumn(inKey)) Dbg.LogError("Missing column " + inKey + " on chart " + sheetKey);
		return LoadStringList(inKey, ',');
	}

	/// <summary>
	/// Groups split by ',' and the def IDs inside a group by '|': "1|2|3,4|5" gives [[1,2,3],[4,5]].
	/// </summary>
	protected List<List<string>> LoadColorRefList(string inKey)
	{
		List<List<string>> lists = new List<List<string>>();
		foreach (string group in LoadStringList(inKey, ','))
		{
			List<string> ids = new List<string>();
			foreach (string id in group.Split('|'))
			{
				if (id.Trim().Length > 0) ids.Add(id.Trim().ToLower());
			}
			lists.Add(ids);
		}
		return lists;
	}

	private static float[] ParseFloats(string inText, int inCount)
	{
		float[] result = new float[inCount];
		string[] parts = inText.Split(',', '|');
		for (int i = 0; i < inCount && i < parts.Length; i++)
		{
			float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
		}
		return result;
	}
}
