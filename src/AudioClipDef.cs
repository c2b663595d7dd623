/*
 * Holds per-clip playback settings read from a chart row and builds the bundle ID used to load the
 * clip, adding the current language abbreviation for localized clips.
 */
using System;

[Serializable]
public class AudioClipDef : BundledDef
{
	public float volume = 1f;

	public float fadeInTime;

	public float fadeOutTime;

	public float pitchShift;

	public float pitchRandom;

	public bool localize;

	private string _localizedFullBundleID;

	public string localizedFullBundleID
	{
		get
		{
			if (localize)
			{
				// The localized ID is cached on first read, so a later language change leaves it
				// unchanged; ID X with abbreviation Y becomes X/Y.
				if (string.IsNullOrEmpty(_localizedFullBundleID))
				{
					_localizedFullBundleID = fullBundleID + "/" + LocalizationChartData.GetCurrentLanguageAbbreviation();
				}
				return _localizedFullBundleID;
			}
			return fullBundleID;
		}
	}

	public override void LoadEntry()
	{
		base.LoadEntry();
		volume = LoadFloat("Volume");
		fadeInTime = LoadFloat("FadeInTime");
		fadeOutTime = LoadFloat("FadeOutTime");
		pitchShift = LoadFloat("PitchShift");
		pitchRandom = LoadFloat("PitchRandom");
		localize = LoadBool("Localize", false);
	}
}
