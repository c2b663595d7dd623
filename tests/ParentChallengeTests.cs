/*
 * Checks that buying gems from the lobby's IAP window first opens a parent challenge showing three
 * numbers, and that only their correct sum lets the purchase reach billing. Answer types a number
 * into the challenge field and submits it. The test counts "OnIAP" messages to see whether a
 * purchase went out after each answer.
 */
using FENSANOR.NGUI;
using UnityEngine;
using Xunit;

public class ParentChallengeTests : GameTest
{
	const string W = "UI_Window_ParentChallenge";

	internal static void Answer(int inSum)
	{
		GameObject field = InputScript.Find(W + "/InputChallenge");
		// Answer is called twice on the same field, so without clearing it the second number would
		// be typed after the first.
		field.GetComponent<UIInput>().value = "";	// the player clears the field
		UICamera.Tap(field);
		var script = new InputScript(new[] { "type " + inSum });
		while (!script.Step()) EngineLoop.Step();
		UICamera.Tap(InputScript.Find(W + "/btnSubmit"));
		// Gives the submit time to show either the wrong-answer popup or the purchase result
		// before the caller checks.
		EngineLoop.RunFrames(30);
	}

	[Fact]
	public void BuyingGemsAsksAParentSumAndOnlyTheRightAnswerGoesToBilling()
	{
		LoginTests.ToLobby();
		UICamera.Tap(InputScript.Find("UI_HUD/groupOnOff/btnIAP"));
		Assert.True(EngineLoop.RunUntil(() => UI_Window_IAP.instance != null && InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_Pack") != null, 300), "no gem offers");
		UICamera.Tap(InputScript.Find("UI_Window_IAP/Scroll/Grid/Gems_Pack"));
		UI_Window_IAP_Details details = UI_Window_IAP.instance.windowIAPDetails;
		Assert.True(EngineLoop.RunUntil(() => details.IsOpen, 300), "no offer details");	// its product from the billing stand-in's catalogue, the IAP chart
		int billed = 0;
		MessageDispatcher.AddListener("OnIAP", m => billed++);
		UICamera.Tap(details.transform.Find("btnBuy").gameObject);
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow(W) is UIWindow c && c.IsOpen, 300), "no challenge");
		int sum = 0;
		// Adds the values shown in labelNum1, labelNum2 and labelNum3. For example, 4, 7 and 2
		// give 13, so the wrong answer sent first is 14.
		foreach (string n in new[] { "1", "2", "3" }) sum += int.Parse(InputScript.Find(W + "/labelNum" + n).GetComponent<UILabel>().text);
		Answer(sum + 1);
		Assert.True(WindowManager.GetWindow("UI_Popup_OK") is UIPopup p && p.IsOpen, "no wrong-answer popup");
		Assert.True(WindowManager.GetWindow(W).IsOpen);
		// A wrong sum keeps the challenge open and sends no purchase.
		Assert.Equal(0, billed);
		Answer(sum);
		Assert.Equal(1, billed);
		// After the right sum the challenge window is gone from the scene entirely, not just
		// hidden.
		Assert.Null(InputScript.Find(W));
		Assert.True(details.IsOpen && !details.groupLoadingPurchase.activeSelf);
		// The offer details stay open with no loading shown, and product "34201" is not in the
		// user's purchased list even though "OnIAP" fired once.
		Assert.DoesNotContain("34201", UserInfo.Me.PurchasedIAPDefIds);
	}
}
