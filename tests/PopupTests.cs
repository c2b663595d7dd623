using UnityEngine;
using Xunit;

/// <summary>Popups the game queues through WindowManager and their answers by tap.</summary>
public class PopupTests : GameTest
{
	const string Popups = "CameraPopups/Popups/";

	static void TapWhenShown(string path)
	{
		Assert.True(EngineLoop.RunUntil(() => InputScript.Find(path) != null, 600), "not shown: " + path);
		UICamera.Tap(InputScript.Find(path));
		EngineLoop.RunFrames(2);
	}

	[Fact]
	public void QueuedYesNoAndOkAreAnsweredInTurnAndTellTheButton()
	{
		LoginTests.ToLobby();
		string yesNo = null, ok = null;
		WindowManager.QueuePopupYesNo("Leave?", "", b => yesNo = b);
		WindowManager.QueuePopupOK("Done", "", b => ok = b);
		EngineLoop.RunFrames(30);
		Assert.Null(InputScript.Find(Popups + "UI_Popup_OK"));
		TapWhenShown(Popups + "UI_Popup_YesNo/btn_no");
		Assert.Equal("btn_no", yesNo);
		Assert.Null(ok);
		TapWhenShown(Popups + "UI_Popup_OK/btn_ok");
		Assert.Equal("btn_ok", ok);
		Assert.Equal("Done", WindowManager.GetWindow("UI_Popup_OK").GetComponent<FENSANOR.NGUI.UIPopup>().Message);
		Assert.True(EngineLoop.RunUntil(() => WindowManager.CurrentPopup == null, 120));
	}
}
