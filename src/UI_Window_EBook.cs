/*
 * Builds one button per e-book definition when the window starts. A book is skipped if its
 * calendar definition exists but is unavailable, or if the level behind its mini-game is not
 * found. Each button is parented to the grid, reset to a unit local transform and named after its
 * definition. The grid is repositioned once after all buttons have been added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_EBook : UIWindow
{
	public UI_Btn_EBook buttonPrefab;
	public UIGrid   grid;
	public UIScrollView scroll;

	public override void MStart()
	{
		base.MStart();

		List<string> eBookDefIDs = ChartDataObject<EBookDef, EBookChartData>.GetDefIDs();

		for(int i = 0; i < eBookDefIDs.Count; i++)
		{
			string eBookDefID = eBookDefIDs[i];
			EBookDef eBookDef = ChartDataObject<EBookDef, EBookChartData>.GetDefWithDefID(eBookDefID);
			
			if(!String.IsNullOrEmpty(eBookDef.calendarRef))
			{
				CalendarDef calDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(eBookDef.calendarRef);
				// A calendar reference that matches no definition does not hide the book; only an
				// existing, unavailable calendar does.
				if(calDef != null && !calDef.isAvailable)
				{
					continue;
				}	
			}

			MiniGameDef miniGameDef = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(eBookDef.miniGameRef);
			string levelDefRef      = miniGameDef.levelRef;
			LevelDef levelDef       = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(levelDefRef);
			// A book is shown only when its mini-game's level definition exists.
			if(levelDef != null)
			{
				SpawnButton(eBookDef);
			}
		}

		grid.Reposition ();
	}
	private void SpawnButton(EBookDef inEBookDef)
	{
		UI_Btn_EBook btnEBook = (UI_Btn_EBook)SharedUtils.Instance(buttonPrefab);
		btnEBook.transform.parent = grid.transform;
		// The transform is reset after parenting, so the button sits at the grid origin with unit
		// scale until Reposition lays it out.
		btnEBook.transform.localScale = SharedUtils.One;
		btnEBook.transform.localPosition = SharedUtils.Zero;
		btnEBook.transform.localRotation = SharedUtils.Identity;
		btnEBook.name = inEBookDef.defName;
		
		btnEBook.Setup(inEBookDef);
	}
}
