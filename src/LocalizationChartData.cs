/*
 * LocalizationDef holds one localized string per row, and LocalizationChartData resolves an ID to
 * that string through the ChartDataManager instance, trying the def ID, then the def name, then a
 * default. A string can carry a '$'-separated female form, which IsFemale and GetAsMaleOrFemale
 * read. Static helpers map between Unity's SystemLanguage, the LanguageId enum and two-letter
 * codes for five languages, and most of them fall back to English for anything else.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LocalizationDef : BaseDef
{
	public 	string localizedString;

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();
		localizedString 		= (string)LoadString("String");
        // With no Core instance and the placeholder "Missing", the string is read again from the
        // column named by the current language code, e.g. "fr".
        if(CoreBase<Core>.instance == null && localizedString == "Missing")
        {
            localizedString     = (string)LoadString(LocalizationChartData.GetCurrentLanguageAbbreviation());
        }
	}

	//---------------------------
	public string GetLocalizedStringWithLanguage(SystemLanguage inSystemLanguage)
	{
		// The language argument is unused; the string loaded in LoadEntry is returned, or
		// "UNLOCALIZED: " plus the def ID when that string is null or empty.
		if(string.IsNullOrEmpty(localizedString))
		{
			return "UNLOCALIZED: " + defID;
		}
		return localizedString;
	}

	//---------------------------
	public bool IsFemale
	{
		get
		{
			// True only when a part follows the first '$' and starts with 'f', e.g. "abc$f" is
			// true and "abc" is false.
			string[] s = localizedString.Split('$');
			if(s.Length > 1)
			{
				return s[1][0] == 'f';
			}
			return false;
		}
	}

	//---------------------------
	public string GetAsMaleOrFemale(bool inFemale)
	{
		// The male form is the text before the first '$' and the female form the text after it;
		// with no '$', both are the whole string, e.g. "actor$actress" gives "actress" when
		// inFemale is true.
		string[] s = localizedString.Split('$');
		string outStringMale = string.Empty;
		string outStringFemale = string.Empty;
		outStringMale = s[0];
		outStringFemale = s.Length > 1 ? s[1] : s[0];
		if(inFemale)
		{
			return outStringFemale;
		}
		return outStringMale;
	}
}

public class LocalizationChartData : ChartDataObject<LocalizationDef, LocalizationChartData>
{
	//------------------------------------------
	public static Dictionary<SystemLanguage, string> systemLanguageMap = new Dictionary<SystemLanguage, string>()
	{
		{			SystemLanguage.English			, "en"				},
		{			SystemLanguage.French			, "fr"				},
		{			SystemLanguage.German			, "de"				},
		{			SystemLanguage.Spanish			, "es"				},
		{			SystemLanguage.Portuguese		, "pt"				}

	};

	//------------------------------------------
	public static string GetLanguageAbbreviation(SystemLanguage inLanguage)
	{
		// Any language outside the map falls back to the English code "en".
		if(!systemLanguageMap.ContainsKey(inLanguage))
		{
			return systemLanguageMap[SystemLanguage.English];
		}
		return systemLanguageMap[inLanguage];
	}

	//------------------------------------------
	public static string GetCurrentLanguageAbbreviation()
	{
		// There is no fallback here, so a current language outside the map makes the dictionary
		// indexer throw KeyNotFoundException.
		return systemLanguageMap[SingletonManagerBase<GlobalSettingsManager>.instance.language];
	}

	//------------------------------------------
	public static LanguageId SystemLanguageToLanguageId(SystemLanguage inSystemLanguage)
	{
		// Unlisted languages map to English, and LanguageIdToSystemLanguage below does the same.
		switch(inSystemLanguage)
		{
			case SystemLanguage.English:
			{
				return LanguageId.English;
			}
			case SystemLanguage.Spanish:
			{
				return LanguageId.Spanish;
			}
			case SystemLanguage.Portuguese:
			{
				return LanguageId.Portuguese;
			}
			case SystemLanguage.French:
			{
				return LanguageId.French;
			}	
			case SystemLanguage.German:
			{
				return LanguageId.German;
			}
		}
		return LanguageId.English;
	}

	//------------------------------------------
	public static SystemLanguage LanguageIdToSystemLanguage(LanguageId inLanguageId)
	{
		switch(inLanguageId)
		{
			case LanguageId.English:
			{
				return SystemLanguage.English;
			}
			case LanguageId.Spanish:
			{
				return SystemLanguage.Spanish;
			}
			case LanguageId.Portuguese:
			{
				return SystemLanguage.Portuguese;
			}
			case LanguageId.French:
			{
				return SystemLanguage.French;
			}
			case LanguageId.German:
			{
				return SystemLanguage.German;
			}
		}
		return SystemLanguage.English;
	}

	//------------------------------------------
	public static string Format(string inDefID, params object[] parameters)
	{
		// The string is resolved first and its placeholders filled after; an unknown ID leaves
		// "-1" as the format string.
		return string.Format(GetString(inDefID), parameters);
	}

	//---------------------------
	public static string GetString(string inDefID)
	{
		return SingletonManagerBase<ChartDataManager>.instance.localizationChartData.Get(inDefID);
	}

	//---------------------------
	public override string Get(string inDefID, string inDefault = "-1")
	{
		// Tries the argument as a def ID, then as a def name; if neither matches, inDefault is
		// returned, which is "-1" unless the caller passes another value.
		LocalizationDef def = GetDefWithDefID(inDefID);
		if(def != null)
		{
			return def.GetLocalizedStringWithLanguage(SingletonManagerBase<GlobalSettingsManager>.instance.language);
		}
		def = GetDefWithDefName(inDefID);
		if(def != null)
		{
			return def.GetLocalizedStringWithLanguage(SingletonManagerBase<GlobalSettingsManager>.instance.language);
		}
		return inDefault;

	}

	//---------------------------
	public static string GetLanguageString(LanguageId inLanguageId)
	{
		// Each language's display name is itself a localized string fetched by ID, and an unlisted
		// ID uses the English entry.
		switch(inLanguageId)
		{
			case LanguageId.English:
			{
				return LocalizationChartData.GetString("27435");
			}
			case LanguageId.Spanish:
			{
				return LocalizationChartData.GetString("27434");
			}
			case LanguageId.Portuguese:
			{
				return LocalizationChartData.GetString("27433");
			}
			case LanguageId.French:
			{
				return LocalizationChartData.GetString("27437");
			}
			case LanguageId.German:
			{
				return LocalizationChartData.GetString("27436");
			}	
		}
		return LocalizationChartData.GetString("27435");
	}
}
