/*
 * LevelDef reads a level's chart row, and its scene, bundle and music properties prefer the first
 * available override def, resolved from levelOverrideRefs through LevelOverrideChartData, over the
 * base values. A non-additive override replaces the scene and bundle, while an additive one leaves
 * them alone and shows up through the additive properties instead. In play mode LoadEntry also
 * expands preload lists into bundle IDs using ListChartData, AudioChartData, AudioClipChartData
 * and ChartDataManager. LevelChartData finds a level by Unity scene name, checking base names
 * before override names.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelDef : BaseDef
{
	public List<string> levelOverrideRefs;
	//
	private List<LevelOverrideDef>	_levelOverrideDefs;
	/// <summary>
	/// Base values straight from the chart; the public properties below may swap in values from
	/// currentOverrideDef.
	/// </summary>
	protected string				_bundleID;
	public string 					_unityLevelName;
	protected string 				_musicTrackID;
	public ELevelType				levelType;
	public string 					tempImageBundleID;
	public string 					localizedNameID;
	public EEnvironmentType			environmentType;
	public bool 					isSharded;
	public bool 					isTopLevel;
	public bool 					isInterior;
	public 	Vector3					shadowLightRotation;
	public 	string					shadowLightColorID;
	public List<string>				allowedAvatars;
	public List<string> 			preloadBundleIDs = new List<string>();

	//--------------------------
	public List<LevelOverrideDef> levelOverrideDefs
	{
		get	
		{
			// Resolved once on first read; later edits to levelOverrideRefs do not change the
			// cached list.
			if(_levelOverrideDefs == null)
			{
                _levelOverrideDefs = LevelOverrideChartData.GetDefsWithDefIDs(levelOverrideRefs);
			}
			return _levelOverrideDefs;
		}
	}

	//--------------------------
	public string bundleID
	{
		get	
		{
			// Only a non-additive override with a non-empty bundle ID replaces the base bundle; an
			// additive override's bundle is returned by additiveBundleID instead.
			if(currentOverrideDef != null 
				&& !string.IsNullOrEmpty(currentOverrideDef.bundleID)
				&& !currentOverrideDef.isAdditive)
			{
				return currentOverrideDef.bundleID;
			}
			return _bundleID;
		}
	}

	//--------------------------
	public string unityLevelName
	{
		get	
		{
			if(currentOverrideDef != null 
				&& !string.IsNullOrEmpty(currentOverrideDef.unityLevelName)
				&& !currentOverrideDef.isAdditive)
			{
				return currentOverrideDef.unityLevelName;
			}
			return _unityLevelName;
		}
	}

	//--------------------------
	public string musicTrackID
	{
		get	
		{
			// Unlike bundleID and unityLevelName, a music override applies whether or not the
			// override is additive.
			if(currentOverrideDef != null 
				&& !string.IsNullOrEmpty(currentOverrideDef.musicTrackID))
			{
				return currentOverrideDef.musicTrackID;
			}
			return _musicTrackID;
		}
	}

	//--------------------------
	public string additiveUnityLevelName
	{
		get	
		{
			// Returns a scene name only when the current override is additive and names one;
			// otherwise null.
			if(currentOverrideDef != null 
				&& !string.IsNullOrEmpty(currentOverrideDef.unityLevelName)
				&& currentOverrideDef.isAdditive)
			{
				return currentOverrideDef.unityLevelName;
			}
			return null;
		}
	}

	//--------------------------
	public string additiveBundleID
	{
		get	
		{
			// Same rule as additiveUnityLevelName, applied to the override's bundle ID.
			if(currentOverrideDef != null 
				&& !string.IsNullOrEmpty(currentOverrideDef.bundleID)
				&& currentOverrideDef.isAdditive)
			{
				return currentOverrideDef.bundleID;
			}
			return null;
		}
	}

	//--------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		_bundleID				=	(string)				LoadString("BundleID");
		_unityLevelName			=	(string)				LoadString("UnityLevelName");
		_musicTrackID			=	(string)				LoadString("MusicTrack");

		levelType				=	(ELevelType)			LoadInt("LevelType");
		tempImageBundleID		=	(string)				LoadString("TempImageBundleID");
		localizedNameID			=	(string)				LoadString("LocalizedName");
		environmentType			=	(EEnvironmentType)		LoadInt("EnvironmentType");
		isSharded				=	(bool)					LoadBool("IsSharded", false);
		isTopLevel				=	(bool)					LoadBool("IsTopLevel", false);
		isInterior				=	(bool)					LoadBool("IsInterior", false);
		shadowLightRotation		=	(Vector3)				LoadVector3("ShadowLightRotation");
		shadowLightColorID		=	(string)				LoadString("ShadowLightColor");
		allowedAvatars			=	(List<string>)			LoadStringList("AllowedAvatars");
        levelOverrideRefs       =   (List<string>)          LoadStringList("LevelOverrideRefs");
		// Preload resolution runs only in play mode; outside it preloadBundleIDs is left as it
		// was.
		if (Application.isPlaying)
		{
			List<string> preloadLists = (List<string>)LoadStringList("PreloadLists");
			for (int i = 0; i < preloadLists.Count; i++)
			{
				// Whatever strings ListChartData returns for this list ID are added first, then
				// one or more bundle IDs for each entry in the list's refs.
				preloadBundleIDs.AddRange(ListChartData.GetStringListWithDefID(preloadLists[i]));
	
				// Fetched again to read which chart the refs belong to and which def IDs they
				// hold.
				ListDef listDef = ListChartData.GetDefWithDefID(preloadLists[i]);
				for(int j = 0; j < listDef.refs.Count; j++)
				{
					// An Audio ref expands to one localized bundle ID per clip, e.g. an audio def
					// with three clip IDs adds three entries; refs from any other chart add that
					// def's fullBundleID through the generic lookup.
					if(listDef.refsChart == "Audio")
					{
						AudioDef audioDef = AudioChartData.GetDefWithDefID(listDef.refs[j]);
						// A missing def is logged and skipped, so the remaining refs still load.
						if(audioDef == null)
						{
							Dbg.LogError("Null Preload BundledDef on chart " + this.sheetKey + " with list chart: " + listDef.refsChart + ", defID: " + listDef.refs[j] + ". Are you sure it's a BundledDef?");
						}
						else
						{
							for(int k = 0; k < audioDef.clipDefIDs.Count; k++)
							{
								AudioClipDef clipDef = AudioClipChartData.GetDefWithDefID(audioDef.clipDefIDs[k]);
								if(clipDef == null)
								{
									Dbg.LogError("Null Preload BundledDef on chart AudioClip with list chart: " + listDef.refsChart + ", defID: " + listDef.refs[j] + ". Are you sure it's a BundledDef?");
								}
								else
								{
									preloadBundleIDs.Add(clipDef.localizedFullBundleID);
								}
							}
						}
					}
					else
					{
						BundledDef bundledDef = SingletonManagerBase<ChartDataManager>.instance.GenericGetBundledDefWithDefID(listDef.refsChart, listDef.refs[j]);
						if(bundledDef == null)
						{
							Dbg.LogError("Null Preload BundledDef on chart " + this.sheetKey + " with list chart: " + listDef.refsChart + ", defID: " + listDef.refs[j] + ". Are you sure it's a BundledDef?");
						}
						else
						{
							preloadBundleIDs.Add(bundledDef.fullBundleID);
						}
					}
				}
			}
		}
	}

	//--------------------------
	public bool IsAvatarAllowed(string inAvatarDefId)
	{
		// An empty allowedAvatars list means no restriction, so every avatar ID passes.
		return allowedAvatars.Count == 0 || allowedAvatars.Contains(inAvatarDefId);
	}

	//--------------------------
	public LevelOverrideDef currentOverrideDef
	{
		get	
		{
			// Recomputed on every read: the first override whose isAvailable is true wins, in
			// levelOverrideRefs order, so an earlier ref takes precedence when several are
			// available.
			for(int i = 0; i < levelOverrideDefs.Count; i++)
			{
				if(levelOverrideDefs[i].isAvailable)
				{
					return levelOverrideDefs[i];
				}
			}
			return null;
		}
	}
}

[BundleRootPathAttribute("Levels/")]
public class LevelChartData : ChartDataObject<LevelDef, LevelChartData>
{
	//---------------------------
	public override string BundleRoot
	{
		get
		{
			// Same path as the BundleRootPath attribute on this class.
			return "Levels/";
		}
	}

	//--------------------------
	public LevelDef GetLevelDefWithUnityLevelName(string inUnityLevelName)
	{
		// First pass compares the raw base field, bypassing override substitution; override scene
		// names are searched only if no base name matches.
		for(int i = 0; i < defList.Count; i++)
		{
			if(defList[i]._unityLevelName == inUnityLevelName)
			{
				return defList[i];
			}
		}
		for(int i = 0; i < defList.Count; i++)
		{
			if(defList[i].levelOverrideDefs != null)
			{
				for(int j = 0; j < defList[i].levelOverrideDefs.Count; j++)
				{
					if(defList[i].levelOverrideDefs[j].unityLevelName == inUnityLevelName)
					{
						return defList[i];
					}
				}
			}
		}
		// Logs and returns null when neither pass finds the name.
		Dbg.LogError("Unable to find Level Def with level name " + inUnityLevelName);
		return null;
	}
}
