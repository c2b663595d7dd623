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
		ReportFromTheCard();
		Until(() => gs.Reports.Count == 1, "no report");
		Assert.Equal(new[] { "alice", "bob", ((int)ReportPlayerRule.Language).ToString() }, gs.Reports[0]);
		Until(() => Text("message") == "Thank you. Your report was sent.", "no report-sent popup");
		EngineLoop.RunFrames(2);
		Assert.Equal("OK", Text("btn_ok/Label"));
		Tap("UI_Popup_OK/btn_ok");

		// The parties' second listing is not on yet: the popup's title "Not Yet". The same popup then tells of bob reported
		// again with no title (the caller gives none), and no second report is sent.
		Tap("UI_HUD/groupOnOff/btnParties");
		Tap("UI_Window_Parties/Grid/1");
		Until(() => Text("title") == "Not Yet", "no Not Yet popup");
		Tap("UI_Popup_OK/btn_ok");
		Tap("UI_Window_Parties/btnClose");
		OpenCard(bob);
		ReportFromTheCard();
		Until(() => Text("message") == "You have already reported this player.", "no already-reported popup");
		Assert.Equal("", Text("title"));
		Assert.Single(gs.Reports);
	}

	static string Text(string label) => InputScript.Find("UI_Popup_OK/" + label)?.GetComponent<UILabel>().text;

	/// <summary>The open card's report button, a reason picked and the report button.</summary>
	static void ReportFromTheCard()
	{
		Tap("UI_Window_BuddyCard/groupOnOff/btnReport");
		Tap(Report + "btnSelectReason");
		UI_Btn_ReportReason language = null;
		Until(() => (language = InputScript.Find(Report + "window_selectReportReason")?.GetComponentsInChildren<UI_Btn_ReportReason>().FirstOrDefault(b => b.Rule == ReportPlayerRule.Language)) != null, "no reasons");
		UICamera.Tap(language.gameObject);
		EngineLoop.RunFrames(2);
		Tap(Report + "groupBottomButtons/btnReport");
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
