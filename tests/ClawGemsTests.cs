/*
 * Plays two minigames after a real login through the login window against local GameServer and
 * WebApiServer instances, and checks what they do to the balance and the inventory. The claw game
 * ("2931") must charge 25 gems for every play, hand a won prize over as a gift that becomes a new
 * den accessory, and return the player to the world through its exit dialog. In the
 * falling-phantoms game ("2936"), the round is cut short and the 50 gems of first place must reach
 * the balance exactly once.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using FENSANOR.NGUI;
using WebApiStandIn;
using Xunit;

public class ClawGemsTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	/// <summary>Real-server login of alice on the stand-ins, into the world.</summary>
	void RealLogin()
	{
		gs = StartStandIns(out api);
		StartToMain();
		Until(() => LevelBase.instance != null && LevelBase.instance.loaded, "login level not loaded");
		LogInThroughTheWindow(() => Avatar_Local.instance != null && LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446" && !LevelManager.IsLoading);
	}

	public new void Dispose() { gs?.Stop(); api?.Stop(); base.Dispose(); }

	[Fact]
	public void Claw3DChargesEachPlayAndAWonPlushieComesAsAGiftIntoTheDenItems()
	{
		RealLogin();
		SharedUtils.LoadMiniGame("2931");	// as the games list's and the splash's play buttons do
		Until(() => MiniGameBase.instance is Claw3DGameManager && LevelBase.instance != null && LevelBase.instance.loaded, "claw did not load");
		Claw3DGameManager claw = (Claw3DGameManager)MiniGameBase.instance;
		Until(() => claw.menuPopUp.activeSelf, "no menu");
		Assert.Equal("Play for 25 gems?", claw.menuPopLabel.text);
		// Starting counts, taken before any play, so every later check can be measured against
		// them.
		int gems = UserInfo.Me.Gems, dens = UserInfo.Me.User.denAccessories.Count, plays = 0;
		while (!claw.resultsLabelWin.activeSelf)
		{
			// Caps the loop, so a claw that never wins fails with a message instead of hanging.
			Assert.True(++plays <= 20, "no win in 20 plays");
			Tap("Claw3D/UI/Menu/btnYes");
			Until(() => claw.groupButtonFX.activeSelf, "round did not start");
			// The charge is taken as each round starts. After the third play, for example, the
			// balance must be exactly 75 below the start.
			Assert.Equal(gems - 25 * plays, UserInfo.Me.Gems);
			// The stick is checked only in the first round; later rounds go straight to the drop.
			if (plays == 1)
			{	// a finger pushes the on-screen stick right: the crane follows and the stick model tilts
				// Presses at (100, 100) and drags 100 pixels to the right, then lets ten frames
				// pass before checking the crane's x position and the stick's tilt.
				UICamera.Press(Find("Claw3D/UI/Joystick"), new Vector2(100, 100));
				UICamera.Drag(new Vector2(200, 100));
				EngineLoop.RunFrames(10);
				Assert.True(claw.crane.localPosition.x > 0.1f, "the crane did not move");
				Assert.NotEqual(Vector3.zero, claw.joystick.eulerAngles);
				UICamera.Release();
			}
			Tap("Claw3D/UI/Drop");
			Until(() => claw.resultsObj.activeSelf, "claw did not come back up");
			// A lost round must leave no prize and bring the menu back for the next try.
			if (claw.resultsLabelLose.activeSelf) { Until(() => claw.menuPopUp.activeSelf, "no retry menu"); Assert.Null(claw.prize); }
		}
		Assert.NotNull(claw.prize);
		// The prize being parented to giftTrans shows that it was handed over as a gift rather
		// than left in the claw.
		Assert.Same(claw.giftTrans, claw.prize.transform.parent);
		Until(() => WindowManager.GetWindow("UI_Popup_Gift") is UIWindow w && w.IsOpen, "no gift popup");
		// While the gift popup is open, the play menu stays hidden.
		Assert.False(claw.menuPopUp.activeSelf);
		Play("wait 75");
		Tap("UI_Popup_Gift/visible/ok/btnOK");
		Until(() => claw.menuPopUp.activeSelf, "menu not back after the gift");
		// The won item is appended, so it sits at the old count's index. Its localized name must
		// match the prize the claw reported.
		Assert.Equal(dens + 1, UserInfo.Me.User.denAccessories.Count);
		DenAccessoryInfo won = UserInfo.Me.User.denAccessories[dens];
		Assert.Equal(claw.prizeName, LocalizationChartData.GetString(((DenAccessoryDef)won.def).localizedNameID));
		// Winning adds no gems: the balance is still only the total charge below the start.
		Assert.Equal(gems - 25 * plays, UserInfo.Me.Gems);
	}

	[Fact]
	public void Claw3DExitButtonAndItsLeaveAnswerTakeThePlayerBackToTheWorld()
	{
		RealLogin();
		SharedUtils.LoadMiniGame("2931");
		Until(() => MiniGameBase.instance is Claw3DGameManager && LevelBase.instance != null && LevelBase.instance.loaded, "claw did not load");
		Claw3DGameManager claw = (Claw3DGameManager)MiniGameBase.instance;
		Until(() => claw.menuPopUp.activeSelf, "no menu");
		Tap("Claw3D/UI/Menu/btnYes");
		Until(() => claw.exitButton.activeSelf, "no exit button in the round");
		Tap("Claw3D/UI/btnExit");
		Tap("Claw3D/UI/Popups/AlertChoice/btnGreen");
		Until(() => MiniGameBase.instance == null && LevelBase.instance != null && LevelBase.instance.loaded && LevelManager.instance.currentLevelID == "1446" && !LevelManager.IsLoading, "not back in the world");
		// Leaving during a round must leave the time scale back at normal speed.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GemsWonInFallingPhantomsReachTheBalance()
	{
		RealLogin();
		int gems = UserInfo.Me.Gems;
		SharedUtils.LoadMiniGame("2936");	// as the games list does
		Until(() => MiniGameBase.instance is FallingPhantomsGameManager && LevelBase.instance != null && LevelBase.instance.loaded, "game did not load");
		FallingPhantomsGameManager game = (FallingPhantomsGameManager)MiniGameBase.instance;
		// Seeding after the load makes the round's random draws repeatable from this point on.
		UnityEngine.Random.InitState(1);	// after loading, whose frame count follows the file reads
		// Shortens the round so that it ends within the Net wait below.
		game.totalGameTime = 1f;
		Assert.True(Net(() => GameObject.Find("SingleRoundFunFact") != null, 30000), "round did not end");
		Until(() => UserInfo.Me.Gems == gems + 50, "the 50 gems of first place did not reach the balance");
		// Thirty more frames with the balance unchanged show that the prize was credited only
		// once.
		EngineLoop.RunFrames(30);
		Assert.Equal(gems + 50, UserInfo.Me.Gems);
	}
}
