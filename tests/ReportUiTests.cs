using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>The report window opened from a buddy card, against the game-server stand-in; bob is a plain socket client.</summary>
public class ReportUiTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	const string Report = "UI_Window_Report/";

	[Fact]
	public void ReportABuddyFromHisCardWithAPickedReason()
	{
		gs = LogIn(out api, out var bob);
		BuddyUp(bob);

		Tap("UI_HUD/groupOnOff/btnBuddyList");
		Tap("UI_Window_BuddyList/groupAllBuddies/scroll/grid/" + UserInfo.GetByUserName("bob").GetUserName(true));
		Until(() => UI_BuddyCard.instance?.UserInfo?.GetUserName(false) == "bob", "no card for bob");
		Tap("UI_Window_BuddyCard/groupOnOff/btnReport");
		Tap(Report + "btnSelectReason");
		UI_Btn_ReportReason language = null;
		Until(() => (language = InputScript.Find(Report + "window_selectReportReason")?.GetComponentsInChildren<UI_Btn_ReportReason>().FirstOrDefault(b => b.Rule == ReportPlayerRule.Language)) != null, "no reasons");
		UICamera.Tap(language.gameObject);
		EngineLoop.RunFrames(2);
		Tap(Report + "groupBottomButtons/btnReport");
		Until(() => gs.Reports.Count == 1, "no report");
		Assert.Equal(new[] { "alice", "bob", ((int)ReportPlayerRule.Language).ToString() }, gs.Reports[0]);
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
