/*
 * Checks that the music and sound volumes, a plain saved string and a per-user saved int all
 * survive EngineLoop.Reset and a second start to the main scene.
 */
using UnityEngine;
using Xunit;

public class RuleTestsSaves : GameTest
{
	[Fact]
	public void VolumesAndSavedValuesAreKeptAfterARestart()
	{
		StartToMain();
		Assert.Equal((1f, 1f), (AudioManager.instance.MusicVolume, AudioManager.instance.SoundVolume));
		AudioManager.instance.MusicVolume = 0.25f;
		AudioManager.instance.SoundVolume = 0f;
		LocalSaveManager.SetString("Plain", "kept");
		LocalSaveManager.SetInt("PerUser", 5, true);
		EngineLoop.Reset();
		StartToMain();
		Assert.Equal((0.25f, 0f), (AudioManager.instance.MusicVolume, AudioManager.instance.SoundVolume));
		Assert.Equal("kept", (string)LocalSaveManager.GetString("Plain"));
		Assert.Equal(5, (int)LocalSaveManager.GetInt("PerUser", true));
		// The per-user int is kept in PlayerPrefs under the user id followed by the key, so the
		// bare key is absent.
		Assert.False(LocalSaveManager.HasKey("PerUser"));
		Assert.True(PlayerPrefs.HasKey(UserInfo.Me.UserId + "PerUser"));
	}
}
