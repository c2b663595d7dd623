using System;
using System.Globalization;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>Two-player Bowling on the game-server stand-in, which runs the frames and scores. Alice aims and swipes through the game's
/// input handler and her ball knocks the pins over; bob is a plain socket client whose balls all go in the gutter.</summary>
public class PvpBowlingTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;
	SocialTests.Peer bob;
	const string def = "27901";

	string[][] Mm(string type) => bob.got.Where(m => m[0] == "mm" && m[2] == type).ToArray();

	[Fact]
	public void AliceKnocksPinsOverAndBeatsBobsGutterBalls()
	{
		gs = LogIn(out api, out bob);
		bob.Xt("mp", def, "0", "alice");
		Tap("UI_Popup_GameInvite/btnAccept");
		Until(() => MiniGameBase.instance is BowlingGameManager && bob.Got("ms"), "game did not start");
		BowlingGameManager game = (BowlingGameManager)MiniGameBase.instance;
		bob.Xt("mm", def, "init");
		bob.Xt("mm", def, "ready");
		Until(() => Mm("init").Length == 1 && Mm("ball").Length == 1, "no first ball");
		string[] zeros = Enumerable.Repeat("0", 10).ToArray();
		Camera cam = game.gameCamera;
		for (int balls = 1; Mm("gameover").Length == 0; balls++)
		{
			string[] ball = Mm("ball")[balls - 1];
			int pins = Mm("pins").Length;
			if (ball[3] == "0")	// bob (player 0, the inviter) bowls into the gutter; alice replays it and answers
				bob.Xt("mm", new[] { def, "pins", "0", "0", "0", "0" }.Concat(zeros).ToArray());
			else
			{
				Assert.True(Net(() => game.PlayerTurnState() == 1, 30000), "not alice's turn");
				Vector3 lane = cam.WorldToScreenPoint(new Vector3(0, 0, 5));
				Input.SetMouse(lane, true, true); EngineLoop.Step();	// places the ball
				Input.SetMouse(lane); EngineLoop.Step();
				Assert.Equal(2, game.PlayerTurnState());
				Vector3 from = game._ball.transform.Find("BallBody").position;
				Vector3 to = game._pins.GetComponentsInChildren<BowlingPin>().First(p => p.mesh.activeSelf).body.position;	// the first standing pin
				Vector3 At(float z) { Vector3 v = from + (to - from) * ((z - from.z) / (to.z - from.z)); v.y = 0; return cam.WorldToScreenPoint(v); }
				Vector3 near = At(2), far = At(18);
				CultureInfo culture = CultureInfo.CurrentCulture;
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");	// alice's device writes decimals with a comma; bob's reads them as the server's
				Input.SetMouse(near, true, true); EngineLoop.Step();	// swipes from the ball toward that pin
				Input.SetMouse(far, true); EngineLoop.Step();
				Input.SetMouse(far); EngineLoop.Step();
				Assert.True(Net(() => Mm("pins").Length == pins + 1, 60000), "alice's pins not sent");
				CultureInfo.CurrentCulture = culture;
				Assert.All(Mm("pins").Last().Skip(4).Take(2), x => float.Parse(x, NumberStyles.Float, CultureInfo.InvariantCulture));	// where her ball met the first pin
				bob.Xt("mm", new[] { def, "pins", "0", "0", "0", "0" }.Concat(zeros).ToArray());
			}
			Assert.True(Net(() => Mm("ball").Length > balls || Mm("gameover").Length > 0, 60000), "no next ball");
		}
		// Each frame: 9 pins by the first ball, the one left standing by the second (a spare, its bonus the next ball's 9); the last
		// frame's spare earns a third ball. Bob scored nothing, so alice (player 1) wins.
		Assert.Equal(new[] { "9", "1", "9", "9", "1", "9", "9", "1", "9" }, Mm("score").Last(m => m[3] == "1").Skip(6));
		Assert.Equal("1", Mm("gameover")[0][3]);
		Until(() => game.uiManager.obj_endGamePopup.activeSelf, "no result");
		Assert.Equal(new[] { "You won!", "Done" }, new[] { game.uiManager.lbl_greatGame.text, game.uiManager.lbl_closeEndGamePopup.text });
		Assert.Equal(new[] { "57", "0" }, new[] { game.uiManager.lbl_player1_round3_totalScore_active.text, game.uiManager.lbl_player2_round3_totalScore_active.text });
		Tap("Bowling/UI/obj_endGamePopup/btn_closeEndGamePopup");
		Until(() => bob.Got("ml") && Avatar_Local.instance != null, "not back in the world");
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
