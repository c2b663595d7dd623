/*
 * Builds a grid of daily-gift buttons from a chart list. A coroutine started in Awake creates one
 * button per list entry under the grid, one every giftSpawnDelay seconds, and gives each its gift
 * definition, a model index, its day number and a launch day. Opening hides the HUD loading state
 * and disables the player camera; closing enables it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


	public class UI_Window_DailyGifts : FENSANOR.NGUI.UIWindow
	{
		public int days = 0;
		public UI_Btn_DailyGift dailyGiftPrefab = null;
		public UIGrid grid = null;
		public Transform transformCenter = null;

		[Header("Colors")]
		public Color[] bowColors = null;
		public Color[] wrappingColors = null;
		public Color grey1;
		public Color grey2;

		[Header("Models")]

		public GameObject[] giftModels = null;

		public float giftSpawnDelay = 0.01f;


public override void Awake()
{
	base.Awake();

	// Run on SYBEVAN.instance, so building continues even if this window's object is inactive.
	SYBEVAN.instance.StartCoroutine(BuildGifts());
}


		protected override void OnOpen()
		{
			base.OnOpen();

			UI_HUD.instance.Loading(false);
			PlayerCamera.instance.cachedCamera.enabled = false;
		}
		protected override void OnClose()
		{
			base.OnClose();

			PlayerCamera.instance.cachedCamera.enabled = true;
		}

		private IEnumerator BuildGifts()
		{
			ListDef listDef = ChartDataObject<ListDef, ListChartData>.GetDefWithDefID("27651", true);
			int giftIndex = 0;
			
			// Model indices cycle 1, 2, …, max, 0, so with three models the gifts get 1, 2, 0, 1,
			// 2, 0; with one model every gift gets 0.
			int max = giftModels.Length - 1;

			if (listDef.refs == null)
			{
				Dbg.LogError("listDef.refs is NULL");
				yield break;
			}

			// Stays 0 when the global definition is missing.
			int launchDecDay = 0;
			GlobalDef launchDayDef = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("28103", true);
			if (launchDayDef != null)
				launchDecDay = launchDayDef.intValue;
			
			for (int d = 0; d < listDef.refs.Count; d++)
			{
				if (grid != null)
					grid.repositionNow = true;


				UI_Btn_DailyGift gift = SharedUtils.Instance(dailyGiftPrefab) as UI_Btn_DailyGift;
				
				gift.transform.parent = grid.transform;
				gift.transform.localPosition = SharedUtils.Zero;
				gift.transform.localRotation = SharedUtils.Identity;
				gift.transform.localScale = SharedUtils.One;
				
				if (giftIndex == max)
				{
					giftIndex = 0;
				}
				else
				{
					giftIndex += 1;
				}

				UI_Btn_DailyGift.GiftInfo giftInfo = new UI_Btn_DailyGift.GiftInfo();
				DailyGiftDef giftDef = ChartDataObject<DailyGiftDef, DailyGiftChartData>.GetDefWithDefID(listDef.refs[d], true);
				if( giftDef == null )
					continue;

				giftInfo.dailyGiftDef = giftDef;
				giftInfo.modelIndex = giftIndex;
				giftInfo.dayNumber = giftDef.day;
				giftInfo.launchDay = launchDecDay;
				
				gift.Setup(giftInfo, this);

				// Waits between spawns so the buttons appear one at a time; the grid is
				// repositioned once more after the last one.
				yield return new WaitForSeconds (giftSpawnDelay);
			}

			if (grid != null)
				grid.repositionNow = true;
		}


	public void ShowGift( DailyGiftDef inDailyGiftDef )
		{
		}
}
