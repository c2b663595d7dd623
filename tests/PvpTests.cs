/*
 * Plays two-player mini games end to end. The game client plays as alice, and bob is a socket peer
 * on the same local GameServer who sends raw extension messages. Every test starts with LogIn,
 * then alice hosts, accepts or sends an invite. Both sides then pass through "init" and "ready",
 * and moves are played by tapping alice's screen or sending bob's messages. bob.got records every
 * message the server pushes to bob, so the checks read the server's view of the game from it.
 * Dispose stops both servers before the base teardown runs.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Two-player mini games on the game-server stand-in, which plays the server's part. Bob is a plain socket client that plays
/// the other player: his moves go out in the game's own "mm" shapes.</summary>
public class PvpTests : GameTest, IDisposable
{
	WebApiServer api;
	/// <summary>
	/// Kept so Dispose can stop both servers; they stay null if LogIn never ran, which is why
	/// Dispose uses ?. on them.
	/// </summary>
	GameServer gs;
	SocialTests.Peer bob;
	/// <summary>
	/// The game id sent with every "mm" message. It starts as Four Gem's id, and AcceptInvite
	/// overwrites it with the invited game's id, so later Move, InitBoth and bob.Xt calls target
	/// that game.
	/// </summary>
	string def = "19000";

	/// <summary>Alice logs in through the login window into the world; bob is online.</summary>
	void LogIn()
	{
		gs = StartStandIns(out api);
		bob = new SocialTests.Peer(gs.Port, "bob");
		StartToMain();
		LogInThroughTheWindow();
	}

	/// <summary>
	/// Counts the "mm" messages bob received whose sub-type, at index 2, equals the given type.
	/// </summary>
	int Count(string type) => bob.got.Count(m => m[0] == "mm" && m[2] == type);

	/// <summary>One Four Gem move, by alice (a tap on the board in the column) or bob (his "mark"), played to both clients' "markdone".</summary>
	void Move(FourGemGameManager game, bool alice, int column)
	{
		// n is the mark count this move must reach; for example, the fifth move waits for a fifth
		// "mark".
		int n = Count("mark") + 1;
		// Alice's turn shows as a running turn timer. Column c is tapped at world x = c − 2.5, so
		// column 0 is at −2.5 and column 6 at 3.5. The number is written with the invariant
		// culture so a comma never becomes the decimal sign.
		if (alice) { Until(() => game._turnTimer > 0, "not alice's turn"); Play("tapworld " + (column - 2.5).ToString(System.Globalization.CultureInfo.InvariantCulture) + " 1 0"); }
		else bob.Xt("mm", def, "mark", column.ToString());
		// Waits for the server's "mark" to reach bob whichever side moved, so moves never overlap.
		Until(() => Count("mark") == n, "no mark " + n);
		// Bob acknowledges every mark, his own and alice's, and the move only ends once the nth
		// "markdone" comes back.
		bob.Xt("mm", def, "markdone");
		Until(() => Count("markdone") == n, "no markdone " + n);
	}

	/// <summary>Both send "init" and the server gives both players, the first named.</summary>
	void InitBoth(string first)
	{
		bob.Xt("mm", def, "init");
		Until(() => Count("init") == 1, "server sent no init");
		// The start message "ms" carries the two user ids at indexes 3 and 6. The expected "init"
		// puts the id at index 3 with the player named first and the id at index 6 with the other,
		// each followed by "1".
		string[] ms = bob.got.First(m => m[0] == "ms");
		Assert.Equal(new[] { "init", ms[3], first, "1", ms[6], first == "bob" ? "alice" : "bob", "1" }, bob.got.First(m => m[0] == "mm" && m[2] == "init").Skip(2));
	}

	[Fact]
	public void HostFourGemBobJoinsAndAliceWinsWithFourInAColumn()
	{
		LogIn();
		WindowManager.OpenWindow("UI_Window_PVPGames");
		Until(() => Find("UI_Window_PVPGames/Scroll/Grid/PvpFourGem")?.GetComponent<UIButton>().isEnabled == true, "icon not loaded"); // the button is off until then
		Tap("UI_Window_PVPGames/Scroll/Grid/PvpFourGem");
		// Hosting shows either as bob receiving a "uc" message whose field at index 3 is the
		// HostPVP chat type, or as alice's avatar holding a host def.
		Until(() => bob.got.Any(m => m[0] == "uc" && m[3] == ((int)ChatType.HostPVP).ToString()) || Avatar_Local.instance.info.hostPvpDef != null, "not hosting");
		bob.Xt("mcp", "19000", "0", "alice");
		Until(() => MiniGameBase.instance is FourGemGameManager && bob.Got("ms"), "game did not start");
		FourGemGameManager game = (FourGemGameManager)MiniGameBase.instance;
		string[] ms = bob.got.First(m => m[0] == "ms");
		// Alice hosted, so "ms" lists her first: the game id, her server user id, her name and
		// "1", then bob's id, his name and "1".
		Assert.Equal(new[] { "19000", UserInfo.Me.User.sfsUserId.ToString(), "alice", "1", ms[6], "bob", "1" }, ms.Skip(2));
		InitBoth("alice");
		Tap("FourGem/UI/groupHowToPlay/btnClose");
		bob.Xt("mm", def, "ready");
		Until(() => Count("round") == 1, "no round");
		// Alice drops four gems into column 0 and bob three into column 1, so her fourth move
		// makes four in a column and bob plays no fourth move.
		for (int turn = 0; turn < 4; turn++)
		{
			Move(game, true, 0);
			if (turn < 3) Move(game, false, 1);
		}
		// The final mark ends with the pairs 0 0, 0 1, 0 2 and 0 3, the four cells of column 0.
		Assert.Equal(new[] { "mark", "0", "0", "1", "0", "0", "0", "0", "1", "0", "2", "0", "3" }, bob.got.Last(m => m[0] == "mm" && m[2] == "mark").Skip(2));
		Until(() => game.uiManager.groupEndGamePopup.activeSelf, "no result");
		Assert.Equal("You won!", game.uiManager.groupEndGamePopup.GetComponent<FourGemEndGamePopUp>().labelRoundResult.text);
		Tap("FourGem/UI/EndGame/btnClose");
		// Closing the result leaves the game, which bob sees as "ml", and alice's world comes back
		// with a Yes/No prompt.
		Until(() => bob.Got("ml") && Avatar_Local.instance != null && WindowManager.GetWindow("UI_Popup_YesNo") != null, "no buddy prompt back in the world");
	}

	[Fact]
	public void AcceptBobsInviteAndAFullBoardIsATie()
	{
		LogIn();
		// This time bob sends the invite, and InitBoth expects him to move first.
		bob.Xt("mp", "19000", "0", "alice");
		Tap("UI_Popup_GameInvite/btnAccept");
		Until(() => MiniGameBase.instance is FourGemGameManager && bob.Got("ms"), "game did not start");
		FourGemGameManager game = (FourGemGameManager)MiniGameBase.instance;
		InitBoth("bob");
		bob.Xt("mm", def, "ready");
		Until(() => Count("round") == 1, "no round");	// alice's ready: the instructions close by themselves after 5 s
		string columns = "000000111111222222433333344444555555666666";	// no four in a line
		// Bob starts, so even indexes are his moves and odd ones alice's. The 42 digits give 6
		// moves in each of the 7 columns, which fills the board.
		for (int i = 0; i < columns.Length; i++) Move(game, i % 2 == 1, columns[i] - '0');
		Assert.Equal(new[] { "0", "1", "2" }, bob.got.Last(m => m[0] == "mm" && m[2] == "mark").Skip(5));
		Until(() => game.uiManager.groupEndGamePopup.activeSelf, "no result");
		Assert.Equal("Draw!", game.uiManager.groupEndGamePopup.GetComponent<FourGemEndGamePopUp>().labelRoundResult.text);
		// The invite popup accepted at the start does not come back after the game.
		Assert.False(WindowManager.GetWindow("UI_Popup_GameInvite")?.IsOpen ?? false);
	}

	/// <summary>Alice invites her buddy bob to Matching Cube from his card's game list.</summary>
	void InviteBobFromHisCard()
	{
		LogIn();
		BuddyUp(bob);
		Tap("UI_HUD/groupOnOff/btnBuddyList");
		// Each buddy-list row is named with the user name that GetUserName(true) returns.
		Tap("UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true));
		// Waits until bob's card reports him on alice's server before opening the Games list.
		Until(() => UI_BuddyCard.instance != null && UI_BuddyCard.instance.IsOnMyServer, "no card for bob on this server");
		Tap("UI_Window_BuddyCard/groupOnOff/btnGames");
		UI_GameItem item = null;
		// Polls because the game items appear some time after the Games tap; the assignment inside
		// the lambda keeps the item it found.
		Until(() => (item = UnityEngine.Object.FindObjectsOfType<UI_GameItem>().FirstOrDefault(i => i.labelGameName.text == "Matching Cube")) != null, "no game list");
		UICamera.Tap(item.gameObject);
		// Bob must receive an "mp" for game 19001 with alice's name at index 4.
		Until(() => bob.got.Any(m => m[0] == "mp" && m[2] == "19001" && m[4] == "alice"), "bob not invited");
	}

	[Fact]
	public void AliceInvitesBobFromHisCardAndHeAccepts()
	{
		InviteBobFromHisCard();
		// Bob replies "0" to alice's invite, and the game then starts.
		bob.Xt("mp", "19001", "0");
		Until(() => MiniGameBase.instance is MatchingCubeGameManager && bob.Got("ms"), "game did not start");
	}

	[Fact]
	public void BobDeclinesAlicesInviteAndHerWaitingWindowSaysSo()
	{
		InviteBobFromHisCard();
		// Bob replies "1", and alice gets a popup instead of a game.
		bob.Xt("mp", "19001", "1");
		Until(() => WindowManager.GetWindow("UI_Popup_OK")?.IsOpen == true, "no popup");
		Assert.StartsWith("This game invite can't go ahead", WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Tap("UI_Popup_OK/btn_ok");
		// Dismissing the popup must also close alice's waiting window.
		Until(() => !(WindowManager.GetWindow("UI_Window_WaitingForPlayer")?.IsOpen ?? false), "still waiting");
	}

	[Fact]
	public void DeclinedOrWithdrawnInvitesEndWithoutAGame()
	{
		LogIn();
		bob.Xt("mp", "19000", "0", "alice");
		Tap("UI_Popup_GameInvite/btnDecline");
		// Alice's decline reaches bob as an "mp" with "1" at index 3.
		Until(() => bob.got.Any(m => m[0] == "mp" && m[3] == "1"), "bob not told");
		bob.Xt("mp", "19000", "0", "alice");
		Until(() => WindowManager.GetWindow("UI_Popup_GameInvite")?.IsOpen ?? false, "no second invite");
		// Bob sends "1" on his own second invite, and alice's open invite popup closes.
		bob.Xt("mp", "19000", "1");
		Until(() => !(WindowManager.GetWindow("UI_Popup_GameInvite")?.IsOpen ?? false), "invite stays open");
		// The condition never holds, so this waits out its full limit of 300, giving any late "ms"
		// or game start time to show up.
		Net(() => false, 300);
		Assert.Null(MiniGameBase.instance);
		Assert.False(bob.Got("ms"));
	}

	/// <summary>Bob invites alice to the game and she accepts.</summary>
	T AcceptInvite<T>(string game) where T : MiniGameBase
	{
		LogIn();
		// def = game is an assignment inside the call: it points all later "mm" traffic at the
		// invited game.
		bob.Xt("mp", def = game, "0", "alice");
		Tap("UI_Popup_GameInvite/btnAccept");
		Until(() => MiniGameBase.instance is T && bob.Got("ms"), "game did not start");
		return (T)MiniGameBase.instance;
	}

	[Fact]
	public void TriviaServerAsksFiveQuestionsAndAliceWinsFiveToFour()
	{
		PvpTriviaGameManager game = AcceptInvite<PvpTriviaGameManager>("21869");
		int soundErrors = 0;	// a sound field the view leaves empty, or the music's bundle missing
		// Counts log lines containing either text while the game runs. The handler is removed once
		// the result shows, then the count must be 0.
		Application.LogCallback onLog = (c, s, t) => { if (c.Contains("empty defID") || c.Contains("Can't find manifestdef")) soundErrors++; };
		Application.logMessageReceived += onLog;
		bob.Xt("mm", def, "init");
		Until(() => Count("init") == 1, "server sent no init");
		for (int i = 0; i < 3; i++) bob.Xt("mm", def, "ready");
		Until(() => game.uiManager.labelPlayer1Score != null && game.uiManager.closeButton.gameObject.activeSelf, "no init at alice");
		if (game.uiManager.groupHowToPlay.activeSelf) Tap("Trivia/UI/HowToPlay/btnClose");	// else closed by itself after 5 s
		Tap("Trivia/UI/btnClose");
		PvpTriviaUIManager ui = game.uiManager;
		Assert.Equal(new[] { "Leave Game?", "Are you sure you want to leave the game?", "Yes", "No" },
			new[] { ui.labelExitConfirmationHeader.text, ui.labelExitConfrimationBodyText.text, ui.labelButtonYes.text, ui.labelButtonNo.text });
		Tap("Trivia/UI/ExitConfirmation/btnNo");
		// Choosing No must hide the confirmation and leave the close button shown.
		Assert.True(ui.closeButton.gameObject.activeSelf && !ui.groupExitConfirmation.activeSelf);
		for (int q = 1; q <= 5; q++)
		{
			// Question q waits for the qth "question" message and for its label, for example "3 /
			// 5".
			Until(() => Count("question") == q && game.uiManager.labelQuestionNumberFG.text == q + " / 5", "no question " + q);
			string[] m = bob.got.Where(x => x[0] == "mm" && x[2] == "question").Last();
			// The "question" message carries the right answer id at index 3, which must equal the
			// game's _answerId, and a localization id at index 5 for the question text.
			Assert.Equal(game._answerId.ToString(), m[3]);
			Assert.Equal(LocalizationChartData.GetString(m[5]), game.uiManager.labelTheQuestion.text);
			// The answer buttons are numbered from 1, so answer id 0 is btnAnswer1.
			Tap("Trivia/UI/Questions/btnAnswer" + (game._answerId + 1));
			// Bob answers right except on question 3, where (id + 1) % 3 picks another of three
			// answers, so id 2 becomes 0. That leaves alice on 5 and bob on 4.
			bob.Xt("mm", def, "question", q == 3 ? ((int.Parse(m[3]) + 1) % 3).ToString() : m[3]);
			Until(() => Count("answer") == q, "no answer " + q);
			// No "ready" after the fifth answer, since that ends the game.
			if (q < 5) bob.Xt("mm", def, "ready");
		}
		Assert.Equal(new[] { "answer", "1", "2", "1", "4", "1", "5" }, bob.got.Last(m => m[0] == "mm").Skip(2));
		Until(() => game.uiManager.groupEndGamePopup.activeSelf, "no result");
		Application.logMessageReceived -= onLog;
		Assert.Equal(0, soundErrors);
		Assert.Equal(new[] { "5", "4" }, new[] { game.uiManager.labelPlayer1Score.text, game.uiManager.labelPlayer2Score.text });
		Assert.Equal("You won!", game.uiManager.groupEndGamePopup.GetComponent<PvpTriviaEndGamePopUp>().labelRoundResult.text);
		Tap("Trivia/UI/EndGame/btnClose");
		Until(() => bob.Got("ml") && Avatar_Local.instance != null, "not back in the world");
	}

	[Fact]
	public void MatchingCubeAliceFindsMorePairsAndWins()
	{
		MatchingCubeGameManager game = AcceptInvite<MatchingCubeGameManager>("19001");
		InitBoth("bob");
		Until(() => game.uiManager.labelPlayer2.text == "bob", "no names");
		if (game.uiManager.groupHowToPlayPopup.activeSelf) Tap("MatchingCube/UI/HowToPlay/btnClose");	// else closed by itself after 5 s
		bob.Xt("mm", def, "ready");
		Until(() => game.input.enabled, "no countdown end");
		// Groups the cubes by texture id; each id's entries are the cubes alice must select to
		// make that id's pair.
		ILookup<int, MatchingCubeCube> pairs = game.cubeHolder.GetComponentsInChildren<MatchingCubeCube>().ToLookup(c => c._textureID);
		Assert.Equal(32, pairs.Count);
		// Alice selects the cubes of ids 0 to 26 and bob later sends ids 27 to 31, so the count
		// ends 27 to 5.
		for (int id = 0; id < 27; id++)
			foreach (MatchingCubeCube c in pairs[id]) game.handleCubeSelect(c.gameObject);
		EngineLoop.RunFrames(2);
		// Both counts must reach 27, one "match" and one "select" for each pair alice found.
		Until(() => Count("match") == 27 && Count("select") == 27, "alice's matches not sent");
		for (int id = 27; id < 32; id++) bob.Xt("mm", def, "match", id.ToString());
		Until(() => game.uiManager.groupEndGamePopup.activeSelf, "no result");
		Assert.Equal(new[] { "27", "5" }, new[] { game.uiManager.labelPlayer1Matches.text, game.uiManager.labelPlayer2Matches.text });
		MatchingCubeEndGamePopUp end = game.uiManager.groupEndGamePopup.GetComponent<MatchingCubeEndGamePopUp>();
		Assert.Equal("You won!", end.labelRoundResult.text);
		EngineLoop.RunFrames(60);	// the counters run 1 s
		Assert.Equal("27", end.labelNumMatches.text);
		// Once every pair is matched, no cubes are left on the board.
		Assert.Empty(game.cubeHolder.GetComponentsInChildren<MatchingCubeCube>());
		Tap("MatchingCube/UI/EndGame/btnClose");
		Until(() => bob.Got("ml") && Avatar_Local.instance != null, "not back in the world");
	}

	[Fact]
	public void MatchingCubePairFoundByBothAtOnceCountsOnlyForAlice()
	{
		MatchingCubeGameManager game = AcceptInvite<MatchingCubeGameManager>("19001");
		InitBoth("bob");
		Until(() => game.uiManager.labelPlayer2.text == "bob", "no names");
		if (game.uiManager.groupHowToPlayPopup.activeSelf) Tap("MatchingCube/UI/HowToPlay/btnClose");
		bob.Xt("mm", def, "ready");
		Until(() => game.input.enabled, "no countdown end");
		// Alice selects both cubes of texture 0 before bob claims the same id.
		foreach (MatchingCubeCube c in game.cubeHolder.GetComponentsInChildren<MatchingCubeCube>().Where(c => c._textureID == 0).ToList()) game.handleCubeSelect(c.gameObject);
		Until(() => Count("match") == 1, "alice's match not sent");
		bob.Xt("mm", def, "match", "0");	// bob found the same pair at nearly the same time
		bob.Xt("mm", def, "match", "1");
		Until(() => !game.cubeHolder.GetComponentsInChildren<MatchingCubeCube>().Any(c => c._textureID == 1), "bob's match not shown");
		// Bob's repeat of id 0 adds nothing, while his match of id 1 counts, so the score stands
		// at 1 to 1.
		Assert.Equal(new[] { "1", "1" }, new[] { game.uiManager.labelPlayer1Matches.text, game.uiManager.labelPlayer2Matches.text });
	}

	[Fact]
	public void BestDressedServerRunsARoundAndAliceWinsTheVote()
	{
		BestDressedGameManager game = AcceptInvite<BestDressedGameManager>("21903");
		const string ui = "BestDressed/UI/";
		bob.Xt("mm", def, "go");
		// Bob's "go" starts a round, and the server sends him one "ri" and one "rs".
		Until(() => Count("ri") == 1 && Count("rs") == 1, "no round");
		string[] go = bob.got.First(m => m[0] == "mm" && m[2] == "go");
		Assert.Equal("5", go[3]);
		Until(() => game.customizerActive && InputScript.Find(ui + "Customizer/btnDone") != null, "no dressing up");
		Tap(ui + "Customizer/btnDone");
		bob.Xt("mm", def, "re");
		Until(() => Count("vs") == 1, "no voting");
		bob.Xt("mm", def, "ve", "3", "2", "1", "1", "3", "1", "1", "4", "2", "2", "1", "1");	// bob is player 0, alice 1
		Until(() => InputScript.Find(ui + "Vote/btnVote1") != null, "no vote button for bob");
		// Only btnVote1 is shown; there is no btnVote2.
		Assert.Null(InputScript.Find(ui + "Vote/btnVote2"));
		Tap(ui + "Vote/btnVote1");
		Until(() => Count("sr") == 1, "no result sent");
		// The six fields from index 6 of the sent result hold alice's user id followed by 3, the
		// vote count her top row shows.
		Assert.Equal(new[] { "1", "1", "1", UserInfo.Me.UserId.ToString(), "3", "1" }, bob.got.First(m => m[0] == "mm" && m[2] == "sr").Skip(6).Take(6));
		Until(() => game.uiManager.grp_Results.activeSelf, "no results");
		BestDressedUIManager.ResultRow top = game.uiManager.resultRows[0];
		Assert.True(top.groupIsMe.activeSelf);
		Assert.Equal(new[] { "1", "3", "125" }, new[] { top.labelRank.text, top.labelVotes.text, top.labelPoints.text });
		Assert.Equal(new[] { "2", "1" }, new[] { game.uiManager.resultRows[1].labelRank.text, game.uiManager.resultRows[1].labelVotes.text });
		// The sixth result row stays hidden, since only two players took part.
		Assert.False(game.uiManager.resultRows[5].group.activeSelf);
		Tap(ui + "btnClose");
		Assert.Equal(new[] { "Leave Game?", "Are you sure you want to leave the game?", "Yes", "No" },
			new[] { "Header", "Body", "btnYes/Label", "btnNo/Label" }.Select(l => InputScript.Find(ui + "ExitConfirmation/" + l).GetComponent<UILabel>().text));
		Tap(ui + "ExitConfirmation/btnYes");
		Until(() => bob.Got("ml") && Avatar_Local.instance != null, "not back in the world");
	}

	[Fact]
	public void ScoopedAliceFillsFiveConesFirstAndWins()
	{
		ScoopedGameManager game = AcceptInvite<ScoopedGameManager>("27238");
		Until(() => game.uiManager.howToPlay.activeSelf, "no how to play");
		Assert.Equal("bob", game.uiManager.player2Hud.playerName.text);
		Tap("Scooped/UI/HowToPlay/btnClose");
		bob.Xt("mm", def, "ready");
		Until(() => Count("start") == 1 && game.uiManager.info.activeSelf, "no start");
		// Reads the private _cones field by reflection: one list of item types for each of the
		// five cones alice must fill.
		var cones = (System.Collections.Generic.List<Minigames.Scooped.ScoopedSelectionType>[])typeof(ScoopedGameManager)
			.GetField("_cones", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game);
		// The cone sizes 1, 2, 4, 5 and 7 add up to 19, the "sc_click" count awaited at the end.
		Assert.Equal(new[] { 1, 2, 4, 5, 7 }, cones.Select(c => c.Count));
		// Gives 50 frames before bob's clicks are sent.
		EngineLoop.RunFrames(50);
		foreach (var t in cones[0]) bob.Xt("mm", def, "sc_click", ((int)t).ToString());
		Until(() => game.player2.completeCones == 1 && game.uiManager.player2Hud.playerNameWinning.gameObject.activeSelf, "bob's cone not shown");
		// Taps item 1 if the first cone needs item 0 and item 0 otherwise, so this tap is always
		// wrong for alice's first cone.
		TapItem(game, (int)cones[0][0] == 0 ? 1 : 0);
		Until(() => game.uiManager.player1Hud.negativeExclamation.activeSelf, "wrong item taken");
		for (int c = 0; c < 5; c++)
		{
			foreach (var t in cones[c]) TapItem(game, (int)t);
			// Each cone must be complete before the next cone's items are tapped.
			Until(() => game.player1.completeCones == c + 1, "cone " + c + " not done");
		}
		Until(() => Count("sc_click") == 19 && game.uiManager.results.activeSelf, "no result");
		Assert.Equal(new[] { "sc_done", UserInfo.Me.User.sfsUserId.ToString() }, bob.got.Last(m => m[0] == "mm").Skip(2));
		Assert.Equal("You win!", game.uiManager.infoTextFront.text);
		// The gem counter counts up over time, so it is polled until it reads 25.
		Until(() => game.uiManager.resultsGemTick.GetComponent<UILabel>().text == "25", "results gems not counted");
		Assert.Equal(MiniGameBase.EWinCondition.SUCCESS, game.winCondition);
		Tap("Scooped/UI/Results/btnClose");
		Until(() => bob.Got("ml") && Avatar_Local.instance != null, "not back in the world");
	}

	/// <summary>
	/// Puts the mouse on the item's screen point with both flags set for one step, then at the same
	/// point without them for the next step, so the press and the release fall on separate frames.
	/// </summary>
	static void TapItem(ScoopedGameManager game, int item)
	{
		Input.SetMouse(game.gameCamera.WorldToScreenPoint(game.transform.Find("Items/" + item).position), true, true);
		EngineLoop.Step();
		Input.SetMouse(Input.mousePosition);
		EngineLoop.Step();
	}

	/// <summary>
	/// The class lists IDisposable itself, so this method, not the hidden GameTest.Dispose, is what
	/// xUnit calls; it stops both servers and then runs the base teardown.
	/// </summary>
	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
