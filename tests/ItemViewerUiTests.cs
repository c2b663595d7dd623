using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using WebApiStandIn;
using Xunit;

/// <summary>The item viewer raised by a collected day of the daily gift calendar (the first of a month is never a future day, so any date works).</summary>
public class ItemViewerUiTests : GameTest, IDisposable
{
	WebApiServer api;
	GameServer gs;

	[Fact]
	public void ACollectedDayOfTheCalendarOpensTheItemViewer()
	{
		gs = LogIn(out api, out _);
		DailyGiftDef jan1 = DailyGiftChartData.GetDefWithDefID("36001");	// January 1, the first the calendar lays out
		UserInfo.Me.SetUserVar(jan1.userVarDefId, jan1.userVarBit);
		Until(() => UserInfo.Me.HasRedeemedDailyGift(jan1), "gift not marked collected");
		Tap("UI_HUD/groupOnOff/btnDailyGifts");
		UI_Btn_DailyGift day = null;
		Until(() => (day = InputScript.Find("UI_Window_DailyGifts/Grid")?.GetComponentsInChildren<UI_Btn_DailyGift>().FirstOrDefault(b => b.state == UI_Btn_DailyGift.State.COLLECTED)) != null, "no collected day");
		UICamera.Tap(day.gameObject);
		UI_Popup_ItemViewer viewer = null;
		Until(() => (viewer = WindowManager.GetWindow("UI_Popup_ItemViewer") as UI_Popup_ItemViewer) != null && viewer.IsOpen, "no item viewer");
		Assert.Equal(jan1.gems + " " + LocalizationChartData.GetString("20462"), viewer.labelName.text);
		Assert.False(viewer.spinScript.enabled);
		Assert.Single(viewer.spawnedItemParent.GetComponentsInChildren<Transform>(), t => t.parent == viewer.spawnedItemParent);
	}

	public new void Dispose()
	{
		gs?.Stop(); api?.Stop();
		base.Dispose();
	}
}
