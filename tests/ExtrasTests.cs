/*
 * Drives the lobby's extra features end to end by tapping scene paths and polling for the results.
 * It covers achievement notifications, the video theater with a working and an unreachable web
 * API, world facts, the photo camera and album, the treasure hunt map and hunt game, and the fox
 * e-book with its games. Most tests start from LoginTests.ToLobby, and the hunt game test starts
 * the local servers itself. Tests that change WEB_API_URL or Console.Out put the old value back in
 * a finally block, so later tests see the usual setup.
 */
using UnityEngine;
using Xunit;

/// <summary>Achievements, treasure hunts, e-books and facts, videos, the photo camera and album.</summary>
public class ExtrasTests : GameTest
{
	[Fact]
	public void EarnAnAchievementAndSeeItsNotification()
	{
		LoginTests.ToLobby();
		const string grid = "Camera/Non-Windows/UI_Popup_Achievement_Notification/grid";
		// The HUD's test button moves an achievement with a goal of 10 on by one step, so the
		// first tap shows a "1 of 10" entry in the notification grid.
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTestAchievements");
		Run(() => Find(grid + "/1 of 10") != null, 600, "no notification");
		// Waits until that entry has left the grid, so the next lookup can only find the new
		// notification.
		Run(() => Find(grid + "/1 of 10") == null, 300, "notification stays");
		// With progress set to 9, the next test tap reaches 10 of 10, which shows the completed
		// group and a full bar with value 1.
		AchievementManager.instance.SetAchievementProgress(AchievementsDefDefines.PLACE10DENITEMS, 9);
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTestAchievements");
		Run(() => Find(grid + "/Completed 10!/groupCompleted") != null, 600, "not completed");
		Assert.Equal(1f, Find(grid + "/Completed 10!/bar").GetComponent<UIProgressBar>().value);
	}

	[Fact]
	public void StepsMadeBeforeTheNotificationShowsEachShowTheirOwnCount()
	{
		LoginTests.ToLobby();
		const string grid = "Camera/Non-Windows/UI_Popup_Achievement_Notification/grid/";
		// All three taps come before any notification is shown, yet each step must still get its
		// own entry, 1, 2 and 3 of 10, in turn.
		for (int i = 0; i < 3; i++) Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTestAchievements");
		foreach (string step in new[] { "1 of 10", "2 of 10", "3 of 10" }) Run(() => Find(grid + step) != null, 900, step + " not shown");
	}

	[Fact]
	public void PickAndPlayAVideoFromTheTheater()
	{
		// Port 0 lets the operating system pick a free port, which is read back through api.Port
		// to build the URL.
		var api = new WebApiStandIn.WebApiServer(0);
		api.Start();
		// The old value is restored in the finally block below; setting it back to null removes
		// the variable when it was unset before.
		string old = System.Environment.GetEnvironmentVariable("WEB_API_URL");
		System.Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:" + api.Port + "/");
		try
		{
			LoginTests.ToLobby();
			Run(() => Find("Level/MoviePlayer/UI_MoviePlayer(Clone)") != null, 600, "no theater button");
			Tap("Level/MoviePlayer/UI_MoviePlayer(Clone)");
			// Two children in the video table means the list from the web API has been built, and
			// the second button is expected to be Shark Teeth.
			Run(() => UI_Window_Videos.instance != null && UI_Window_Videos.instance.tableVideos.transform.childCount == 2, 600, "no video list");
			Assert.Equal("Shark Teeth", UI_Window_Videos.instance.tableVideos.GetComponentsInChildren<UI_Btn_Video>()[1].labelName.text);
			// Console output is captured because the movie player writes PlayFullScreenMovie and
			// Movie Over there; Console.Out is put back before the log is checked.
			var log = new System.IO.StringWriter();
			System.IO.TextWriter console = System.Console.Out;
			System.Console.SetOut(log);
			try { Play("tap Camera/Windows/UI_Window_Videos/scroll/table/UI_Btn_Video(Clone)[1]"); Run(() => !MoviePlayer.playing && log.ToString().Contains("Movie Over"), 600, "movie did not end"); }
			finally { System.Console.SetOut(console); }
			// The expected movie URL is the CDN base from GlobalSettingsManager with
			// movies/sharkteeth.mp4 appended.
			Assert.Contains("PlayFullScreenMovie " + GlobalSettingsManager.GetCDNBaseURL() + "movies/sharkteeth.mp4", log.ToString());
			// The loading group must be hidden again once the movie is over.
			Assert.False(UI_Window_Videos.instance.groupLoading.activeSelf);
		}
		finally { System.Environment.SetEnvironmentVariable("WEB_API_URL", old); api.Stop(); }
	}

	[Fact]
	public void AVideoWithTheWebApiDownEndsInTheSplashsNoInternetMessage()
	{
		string old = System.Environment.GetEnvironmentVariable("WEB_API_URL");
		System.Environment.SetEnvironmentVariable("WEB_API_URL", "http://127.0.0.1:9/"); // nothing listens there
		try
		{
			LoginTests.ToLobby();
			Tap("Level/MoviePlayer/UI_MoviePlayer(Clone)");
			Run(() => UI_Window_Videos.instance != null && UI_Window_Videos.instance.tableVideos.transform.childCount == 2, 600, "no video list");
			// Tapping the first video needs the web API, which can't be reached at this URL.
			UICamera.Tap(UI_Window_Videos.instance.tableVideos.GetComponentsInChildren<UI_Btn_Video>()[0].gameObject);
			Until(() => WindowManager.CurrentPopup is FENSANOR.NGUI.UIPopup p && p.Message == "The server is under maintenance.", "no popup");	// MoviePlayer's, in the frame of the reset
			// After the popup, the game falls back to the splash screen, which shows its own error
			// text.
			Until(() => UI_Splash.instance != null && UI_Splash.instance.groupError.activeSelf, "no splash message");
			Assert.Equal("No internet connection.", UI_Splash.instance.labelErrorMessage.text);
			Assert.False(MoviePlayer.playing);
		}
		finally { System.Environment.SetEnvironmentVariable("WEB_API_URL", old); }
	}

	[Fact]
	public void BrowseTheFactsOfAWorldFactsButton()
	{
		LoginTests.ToLobby();
		// The facts button placed in the level opens the facts window for that world.
		Tap("Level/FactsButton");
		const string w = "Camera/Windows/UI_Window_Facts/";
		Run(() => Find(w + "labelTitle") != null && Find(w + "labelTitle").GetComponent<UILabel>().text == "Rhododendron", 600, "no facts");
		UILabel text = Find(w + "labelFactDescription").GetComponent<UILabel>();
		Assert.Equal("Rhododendrons grow in mountains.", text.text);
		// A right tap shows the second fact and turns the arrows off at once; they must come back
		// on within 60 frames.
		Tap(w + "btnRight");
		Assert.Equal("Some are poisonous.", text.text);
		Assert.False(Find(w + "btnRight").GetComponent<UIButton>().isEnabled);
		Run(() => Find(w + "btnRight").GetComponent<UIButton>().isEnabled, 60, "arrows stay off");
		// Two left taps still end on the first fact, so the second tap leaves the text unchanged.
		Tap(w + "btnLeft");
		Tap(w + "btnLeft");
		Assert.Equal("Rhododendrons grow in mountains.", text.text);
		// Closing must remove the whole window from the scene, not just hide it.
		Tap(w + "btnClose");
		Run(() => Find(w) == null, 120, "facts stay open");
	}

	[Fact]
	public void TakeAPhotoAndFindItInTheAlbum()
	{
		LoginTests.ToLobby();
		const string cam = "Camera/UI_Window_JamCam/", album = "Camera/UI_Window_PhotoAlbum/";
		// The JamCam button opens the camera window, and its take-picture button appears once the
		// window is built.
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnJamCam");
		Run(() => Find(cam + "btnTakePic") != null, 600, "no camera");
		Tap(cam + "btnTakePic");
		Run(() => Find(cam + "windowPhotoConfirm/btnSave") != null, 60, "no photo");
		// The confirm window must already show the taken picture as a texture, and the flash must
		// be gone, before Save is tapped.
		Assert.NotNull(Find(cam + "windowPhotoConfirm/texturePhotoConfirm").GetComponent<UITexture>().mainTexture);
		Run(() => Find("Window_Flash") == null, 60, "flash stays");
		Tap(cam + "windowPhotoConfirm/btnSave");
		Run(() => Find(cam + "windowSuccessfulSave/btnGotoAlbum") != null, 60, "not saved");
		// Going to the album after saving opens it with the new photo in the first slot, Photo_0.
		Tap(cam + "windowSuccessfulSave/btnGotoAlbum");
		string photo = album + "groupPhotos/scroll/albumGrid/UI_PhotoAlbum_Page(Clone)/Photo_0";
		Run(() => Find(photo) != null, 60, "album not open");
		// Only one photo is active, so the second slot exists but holds no texture.
		Assert.Equal(1, UI_Window_PhotoAlbum.activePhotos);
		Assert.Null(Find(album + "groupPhotos/scroll/albumGrid/UI_PhotoAlbum_Page(Clone)/Photo_1").GetComponent<UI_Btn_PhotoAlbum_Item>().texturePhoto.mainTexture);
		// Tapping a photo outside delete mode opens it in the focus window.
		Tap(photo);
		Assert.NotNull(Find(album + "windowFocus/texture").GetComponent<UITexture>().mainTexture);
		// The default group's delete button starts delete mode, tapping the photo picks it, and
		// the delete group's button removes it, which also clears slot 0 of
		// UI_Window_JamCam.picturesSaved.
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
		// The rest of the test rests on exactly one hunt being offered today.
		Assert.Single(UI_HUD.instance.GetTreasureHuntsAvailableToday());
		Tap("Camera/Non-Windows/UI_HUD/groupOnOff/btnTreasureHunts");
		// The first opening of the map shows the tutorial inside it; its OK button must set bit 1
		// of user variable 20515.
		Run(() => Find(map + "UI_Window_TreasureHuntTutorial/btnOK") != null, 600, "no map");
		Tap(map + "UI_Window_TreasureHuntTutorial/btnOK");
		Run(() => UserInfo.Me.GetUserVarBit("20515", 1), 60, "tutorial not marked seen");
		string pin = map + "pivot/createTreasureHuntButtonLocations/UI_Btn_TreasureHunt_Create(Clone) CrystalSands";
		Tap(pin);
		Run(() => Find(map + "UI_Window_TreasureHunt_Start/groupButtonCanGo/btnStart") != null, 60, "no start window");
		// Its prize's three chests fill the window, with the hunt's name (Prize 92320).
		Run(() => Find(map + "UI_Window_TreasureHunt_Start/slot3/label").GetComponent<UILabel>().text == "100 Gems", 60, "no prizes shown");
		// The start window's name label must match localization string 92311.
		Assert.Equal(LocalizationChartData.GetString("92311"), Find(map + "UI_Window_TreasureHunt_Start/labelHuntName").GetComponent<UILabel>().text);
		bool started = false;
		// The start is detected through the Nework.js message; the listener only sets a flag,
		// which the wait below pairs with the map closing.
		MessageDispatcher.AddListener("Nework.js", m => started = true);
		Tap(map + "UI_Window_TreasureHunt_Start/groupButtonCanGo/btnStart");
		Run(() => started && Find(map) == null, 120, "hunt not started");
	}

	/// <summary>
	/// Builds a tapworld command aimed at the center of the component's BoxCollider bounds;
	/// invariant culture keeps the decimal separator a dot in any locale, so 1.5 is never written
	/// as 1,5.
	/// </summary>
	static string TapAt(Component c)
	{
		Vector3 p = c.GetComponent<BoxCollider>().bounds.center;
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "tapworld {0} {1} {2}", p.x, p.y, p.z);
	}

	[Fact]
	public void ReadTheFoxEBookAndPlayItsGamesToTheirPrizes()
	{
		LoginTests.ToLobby();
		// The e-book stand is part of the lobby level and opens the list of books.
		Run(() => Find("Level/EBookSplash/ebookSelection") != null, 600, "no e-book stand");
		Tap("Level/EBookSplash/ebookSelection");
		Run(() => Find("Camera/Windows/UI_Window_EBook/scroll/grid/Fox") != null, 600, "no e-book list");
		Tap("Camera/Windows/UI_Window_EBook/scroll/grid/Fox");
		// The book is ready for input once EBookGAF.instance has a Touchable component.
		Run(() => EBookGAF.instance != null && EBookGAF.instance.GetComponent<Touchable>() != null, 900, "book not open");
		EBookGAF book = EBookGAF.instance;
		Assert.Equal("The Arctic Fox", Find("EBook/Book/Leaf0/Front/Title").GetComponent<UILabel>().text);
		// next is a horizontal drag from x 650 to x 300 at y -600, used to move on to the
		// following pages.
		const string next = "dragworld 650 -600 0 300 -600 0";
		// The two taps on the first page are expected to earn badge 0 and sticker 0, while found
		// bit 25 stays off until later.
		PlayAndStep("tapworld 300 -800 -1", "wait 2", "tapworld 550 -900 -1", "wait 2", next, "wait 30");
		Assert.True(book.GetBadgeBit(0) && book.GetStickerBit(0) && !book.GetFoundBit(25));
		EBookQuizGame quiz = EBookQuizGame.instance;
		Assert.Equal("What color is an arctic fox in winter?", quiz.quiz[0].labelQuestion.text);
		// The correct answer's label is picked through correctAnswer, so the tap doesn't depend on
		// the order of the answers.
		UILabel right = quiz.quiz[0].labelAnswers[quiz.quiz[0].correctAnswer];
		Assert.Equal("White", right.text);
		// After the right answer, two more taps collect the quiz prize, which sets found bit 28
		// and removes the Prize object.
		PlayAndStep(TapAt(right), "wait 2", "tapworld -100 -600 -1", "wait 2", "tapworld -525 -925 -1", "wait 2");
		Assert.True(book.GetFoundBit(28), "no quiz prize");
		Assert.Null(Find("EBook/Book/Leaf0/Back/Quiz/Prize"));
		EBookMatch[] cards = Find("EBook/Book/Leaf1/Front/Match").GetComponentsInChildren<EBookMatch>();
		Assert.Equal(18, cards.Length);
		EngineLoop.RunFrames(15);
		// Each pair of cards with the same idx is tapped once: when the partner later comes up as
		// a, its isMatched is already true and it is skipped. With 18 cards that is 9 pairs, which
		// must set found bit 27.
		foreach (EBookMatch a in cards)
			foreach (EBookMatch b in cards)
				if (a != b && a.idx == b.idx && !a.isMatched) PlayAndStep(TapAt(a), "wait 20", TapAt(b), "wait 20");
		Assert.True(book.GetFoundBit(27), "match not completed");
		// Turning on and repeating the first-page taps completes badges and stickers (found bits
		// 25 and 26), places Sticker1 on Leaf1's back and removes StickerBtn1 from Leaf2.
		PlayAndStep(next, "wait 30", "tapworld 300 -800 -1", "wait 2", "tapworld 550 -900 -1", "wait 5");
		Assert.True(book.GetFoundBit(25) && book.GetFoundBit(26), "badges or stickers not completed");
		Assert.True(Find("EBook/Book/Leaf1/Back/Sticker1") != null && Find("EBook/Book/Leaf2/Front/StickerBtn1") == null);
		// Finishing the book shows a gift popup before the book is closed.
		Run(() => WindowManager.GetWindow("UI_Popup_Gift") != null, 120, "no gift shown");
		Tap("EBook/UI/btnClose");
		// Closing the book must return to level 1446 with the level fully loaded.
		Run(() => LevelManager.instance.currentLevelDef.defID == "1446" && LevelManager.instance.levelLoaded, 900, "not back in the world");
	}

	/// <summary>The hunt game runs on the game-server stand-in (the fake server drops minigame messages); it answers in real time.</summary>
	[Fact]
	public void FindTheHuntsChestsAndClaimTheirGems()
	{
		// StartStandIns starts both local servers, and seeding HuntRandom with 7 makes the hunt's
		// random choices repeat on every run.
		var gs = StartStandIns(out var api);
		gs.HuntRandom = new System.Random(7);
		try
		{
			StartToMain();
			LogInThroughTheWindow();
			// The current world and gem count are kept to check the return and the gem gain at the
			// end.
			string world = LevelManager.instance.currentLevelID;
			int gems = UserInfo.Me.Gems;
			// The hunt is started directly through TreasureHuntHandler with the current avatar's
			// id, without going through the map.
			TreasureHuntHandler.StartTreasureHunt("92310", UserInfo.Me.User.CurrentAvInfo.id);
			const string ui = "TreasureHunts/UI/";
			// The hunt UI must show 4 keys at the start.
			Until(() => Find(ui + "labelKeys") != null && Find(ui + "labelKeys").GetComponent<UILabel>().text == "4", "no hunt");
			Tap(ui + "popupInstructions/btnClose");
			// Taps the nine points of a 3 by 3 grid at x = i % 3 and z = -(i / 3), for example i =
			// 4 gives (1, 0, -1) and i = 8 gives (2, 0, -2). Each tap gets 40 frames, and the loop
			// stops early once no keys are left.
			for (int i = 0; i < 9 && Find(ui + "labelKeys").GetComponent<UILabel>().text != "0"; i++)
				PlayAndStep(string.Format("tapworld {0} 0 {1}", i % 3, -(i / 3)), "wait 40");
			int gifts = 0;
			// Each gift popup that shows up during the wait is counted and dismissed, so the
			// congratulations popup can come up.
			Until(() => { if (Find("UI_Popup_Gift/visible/ok/btnOK") is GameObject ok) { gifts++; UICamera.Tap(ok); } return Find(ui + "popupCongratulations/btnClose") != null; }, "no congratulations");
			// At least one gift must have shown, and gems must rise by more than 4 × 5 = 20.
			Assert.True(gifts > 0 && UserInfo.Me.Gems > gems + 4 * 5, "no gems from the chests");
			Assert.Contains("92310", UserInfo.Me.treasureHuntDefIdsCompletedToday);
			Tap(ui + "popupCongratulations/btnClose");
			Until(() => LevelManager.instance.currentLevelID == world && LevelManager.instance.levelLoaded, "not back in the world");
		}
		finally { gs.Stop(); api.Stop(); }
	}
}
