/*
 * Tutorial window for the treasure hunt map, holding three prize chest models under tran1, tran2
 * and tran3. Its OK button sets user var "20515" to 1, the value the map window checks before
 * opening this tutorial. Closing destroys the models that LoadModels placed under the three
 * anchors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 168
#pragma warning disable 219

using System.Collections;
using System.Collections.Generic;
using UnityEngine;





public class UI_Window_TreasureHuntTutorial : FENSANOR.NGUI.UIWindow
{
	public Transform tran1;
	public Transform tran2;
	public Transform tran3;

	/// <summary>
	/// Loads the three chests one after another, since each yield waits for the previous model.
	/// Each uses its def's bundle path with "/Model" and "/Attachment" appended.
	/// </summary>
	IEnumerator LoadModels()
	{
		// Load the Prize Chest Model
		{
			PrizeChestDef prizeChestScallionDef = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID("19024", true);
			PrizeChestDef prizeChestLimeDef = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID("18959", true);
			PrizeChestDef prizeChestMintDef = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID("19017", true);


			string prizeChestScallionBundlePath = prizeChestScallionDef.bundleID;
			string prizeChestLimeBundlePath = prizeChestLimeDef.bundleID;
			string prizeChestMintBundlePath = prizeChestMintDef.bundleID;


			yield return StartCoroutine(SharedUtils.GetModel(prizeChestScallionBundlePath + "/Model", prizeChestScallionBundlePath + "/Attachment", tran1, null));
			yield return StartCoroutine(SharedUtils.GetModel(prizeChestLimeBundlePath + "/Model", prizeChestLimeBundlePath + "/Attachment", tran2, null));
			yield return StartCoroutine(SharedUtils.GetModel(prizeChestMintBundlePath + "/Model", prizeChestMintBundlePath + "/Attachment", tran3, null));

		}



	}

	public void BtnClicked_OK()
	{
		// Sets the var first so the map skips the tutorial on later opens, then closes.
		UserInfo.Me.SetUserVar("20515", 1, true, false);
		Close();
	}

	protected override void OnClose()
	{
		base.OnClose();

		// Destroy in Unity is deferred to the end of the frame, so childCount stays the same
		// during the loop and indexing by i reaches every child.
		for (int i = 0; i < tran1.childCount; i++)
		{
			Transform child = tran1.GetChild(i);
			Destroy(child.gameObject);
		}

		for (int i = 0; i < tran2.childCount; i++)
		{
			Transform child = tran2.GetChild(i);
			Destroy(child.gameObject);
		}

		for (int i = 0; i < tran3.childCount; i++)
		{
			Transform child = tran3.GetChild(i);
			Destroy(child.gameObject);
		}

	}
}
