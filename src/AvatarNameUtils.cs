using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Avatar names are built from three barrels of localized name parts (lists AVATAR_NAMES_1..3):
/// part1 + " " + part2 + part3. Reversed languages show lists 2 and 3 in swapped barrels.
/// </summary>
public static class AvatarNameUtils
{
	public static bool IsCurrentLanguageReversed()
	{
		return GlobalSettingsManager.instance != null && GlobalSettingsManager.instance.IsLanguageReversed;
	}

	public static List<string> GetNameDefListForBarrel(int inBarrelIndex)
	{
		if (IsCurrentLanguageReversed() && (inBarrelIndex == 2 || inBarrelIndex == 3)) inBarrelIndex = 5 - inBarrelIndex;
		string listID = inBarrelIndex == 1 ? ListDefDefines.AVATAR_NAMES_1 : inBarrelIndex == 2 ? ListDefDefines.AVATAR_NAMES_2 : ListDefDefines.AVATAR_NAMES_3;
		List<string> list = ListChartData.GetListWithDefID(listID);
		return list ?? new List<string>();
	}

	/// <summary>
	/// The second barrel's part decides the gender form of the others.
	/// </summary>
	public static string GenerateRandomName()
	{
		LocalizationDef[] parts = new LocalizationDef[3];
		for (int i = 0; i < 3; i++)
		{
			List<string> ids = GetNameDefListForBarrel(i + 1);
			if (ids.Count > 0) parts[i] = LocalizationChartData.GetDefWithDefID(ids[Random.Range(0, ids.Count)]);
		}
		bool female = parts[1] != null && parts[1].IsFemale;
		string[] text = new string[3];
		for (int i = 0; i < 3; i++) text[i] = parts[i] != null ? parts[i].GetAsMaleOrFemale(female) : string.Empty;
		return (text[0] + " " + text[1] + text[2]).Trim();
	}
}
