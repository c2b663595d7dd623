using UnityEngine;
using Xunit;

/// <summary>Achievements, treasure hunts, e-books and facts, videos, the photo camera and album.</summary>
public class ExtrasTests : GameTest
{
	static GameObject Find(string path) { return InputScript.Find(path); }

	static void Tap(string path)
	{
		GameObject go = Find(path);
		Assert.True(go != null, "nothing to tap at " + path);
		UICamera.Tap(go);
		EngineLoop.RunFrames(2);
	}

	static bool Until(System.Func<bool> done, int frames = 600) { return EngineLoop.RunUntil(done, frames); }

	[Fact]
	public void EarnAnAchievementAndSeeItsNotification()
	{
		LoginTests.ToLobby();
		const string grid = "Camera/Non-Windows/UI_Popup_Achievement_Notification/grid";
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTestAchievements");
		Assert.True(Until(() => Find(grid + "/1 of 10") != null), "no notification");
		Assert.True(Until(() => Find(grid + "/1 of 10") == null, 300), "notification stays");
		AchievementManager.instance.SetAchievementProgress(AchievementsDefDefines.PLACE10DENITEMS, 9);
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTestAchievements");
		Assert.True(Until(() => Find(grid + "/Completed 10!/groupCompleted") != null), "not completed");
		Assert.Equal(1f, Find(grid + "/Completed 10!/bar").GetComponent<UIProgressBar>().value);
	}

	[Fact]
	public void PickAndPlayAVideoFromTheTheater()
	{
		var api = new WebApiStandIn.WebApiServer(0);
		api.Start();
		string old = System.Environment.GetEnvironmentVariable("WEB_API_URL");
		System.Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		try
		{
			LoginTests.ToLobby();
			Assert.True(Until(() => Find("Level/MoviePlayer/UI_MoviePlayer(Clone)") != null), "no theater button");
			Tap("Level/MoviePlayer/UI_MoviePlayer(Clone)");
			Assert.True(Until(() => UI_Window_Videos.instance != null && UI_Window_Videos.instance.tableVideos.transform.childCount == 2), "no video list");
			UI_Btn_Video first = UI_Window_Videos.instance.tableVideos.GetComponentsInChildren<UI_Btn_Video>()[0];
			Assert.Equal("Geckos", first.labelName.text);
			var log = new System.IO.StringWriter();
			System.IO.TextWriter console = System.Console.Out;
			System.Console.SetOut(log);
			try { UICamera.Tap(first.gameObject); Assert.True(Until(() => !MoviePlayer.playing && log.ToString().Contains("Movie Over")), "movie did not end"); }
			finally { System.Console.SetOut(console); }
			Assert.Contains("PlayFullScreenMovie " + GlobalSettingsManager.GetCDNBaseURL() + "movies/geckos.mp4", log.ToString());
			Assert.False(UI_Window_Videos.instance.groupLoading.activeSelf);
		}
		finally { System.Environment.SetEnvironmentVariable("WEB_API_URL", old); api.Stop(); }
	}

	[Fact]
	public void BrowseTheFactsOfAWorldFactsButton()
	{
		LoginTests.ToLobby();
		Tap("Level/FactsButton");
		const string w = "Camera/Windows/UI_Window_Facts/";
		Assert.True(Until(() => Find(w + "labelTitle") != null && Find(w + "labelTitle").GetComponent<UILabel>().text == "Rhododendron"), "no facts");
		UILabel text = Find(w + "labelFactDescription").GetComponent<UILabel>();
		Assert.Equal("Rhododendrons grow in mountains.", text.text);
		Tap(w + "btnRight");
		Assert.Equal("Some are poisonous.", text.text);
		Assert.False(Find(w + "btnRight").GetComponent<UIButton>().isEnabled);
		Assert.True(Until(() => Find(w + "btnRight").GetComponent<UIButton>().isEnabled, 60), "arrows stay off");
		Tap(w + "btnLeft");
		Tap(w + "btnLeft");
		Assert.Equal("Rhododendrons grow in mountains.", text.text);
		Tap(w + "btnClose");
		Assert.True(Until(() => Find(w) == null, 120), "facts stay open");
	}

	[Fact]
	public void TakeAPhotoAndFindItInTheAlbum()
	{
		LoginTests.ToLobby();
		const string cam = "Camera/UI_Window_JamCam/", album = "Camera/UI_Window_PhotoAlbum/";
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnJamCam");
		Assert.True(Until(() => Find(cam + "btnTakePic") != null), "no camera");
		Tap(cam + "btnTakePic");
		Assert.True(Until(() => Find(cam + "windowPhotoConfirm/btnSave") != null, 60), "no photo");
		Assert.NotNull(Find(cam + "windowPhotoConfirm/texturePhotoConfirm").GetComponent<UITexture>().mainTexture);
		Tap(cam + "windowPhotoConfirm/btnSave");
		Assert.True(Until(() => Find(cam + "windowSuccessfulSave/btnGotoAlbum") != null, 60), "not saved");
		Tap(cam + "windowSuccessfulSave/btnGotoAlbum");
		string photo = album + "groupPhotos/scroll/albumGrid/UI_PhotoAlbum_Page(Clone)/Photo_0";
		Assert.True(Until(() => Find(photo) != null, 60), "album not open");
		Assert.Equal(1, UI_Window_PhotoAlbum.activePhotos);
		Assert.Null(Find(album + "groupPhotos/scroll/albumGrid/UI_PhotoAlbum_Page(Clone)/Photo_1").GetComponent<UI_Btn_PhotoAlbum_Item>().texturePhoto.mainTexture);
		Tap(photo);
		Assert.NotNull(Find(album + "windowFocus/texture").GetComponent<UITexture>().mainTexture);
		Tap(album + "groupDefault/btnDelete");
		Tap(photo);
		Tap(album + "groupDelete/btnDelete");
		Assert.Equal(0, UI_Window_PhotoAlbum.activePhotos);
		Assert.False(UI_Window_JamCam.picturesSaved[0]);
	}

	[Fact]
	public void StartTodaysTreasureHuntFromItsMap()
	{
		LoginTests.ToLobby();
		const string map = "Camera/Windows/UI_Window_TreasureHuntMap/";
		Assert.Single(UI_HUD.instance.GetTreasureHuntsAvailableToday());
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTreasureHunts");
		Assert.True(Until(() => Find(map + "UI_Window_TreasureHuntTutorial/btnOK") != null), "no map");
		Tap(map + "UI_Window_TreasureHuntTutorial/btnOK");
		Assert.True(Until(() => UserInfo.Me.GetUserVarBit("20515", 1), 60), "tutorial not marked seen");
		string pin = map + "pivot/createTreasureHuntButtonLocations/UI_Btn_TreasureHunt_Create(Clone) CrystalSands";
		Tap(pin);
		Assert.True(Until(() => Find(map + "UI_Window_TreasureHunt_Start/groupButtonCanGo/btnStart") != null, 60), "no start window");
		bool started = false;
		MessageDispatcher.AddListener("Nework.js", m => started = true);
		Tap(map + "UI_Window_TreasureHunt_Start/groupButtonCanGo/btnStart");
		Assert.True(Until(() => started && Find(map) == null, 120), "hunt not started");
	}
}
