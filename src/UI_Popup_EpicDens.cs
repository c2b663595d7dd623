/*
 * Builds a grid of epic-den selection buttons at start, one per distinct player name. MStart walks
 * every EpicDenDef and skips any whose def or calendar def is missing or whose calendar is not
 * available. From the rest it gathers the player names listed for the current language setting,
 * dropping duplicates while keeping first-seen order. It then clones btnEpicDenSelection for each
 * name, parents it under the grid with a zeroed position and rotation and unit scale, and finally
 * repositions the grid and resets the scroll view.
 */
using UnityEngine;
using FENSANOR.NGUI;

using System;
using System.Collections.Generic;

public class UI_Popup_EpicDens : UIWindow
{
	[RootSelector("Epic Den List", "ListChartData")]  
	public string                   tempEpicDenList;
	
	public UI_Btn_EpicDenSelection   btnEpicDenSelection;
	public UIGrid                   grid;
	public UIScrollView             scrollView;

	public override void MStart()
	{
		base.MStart();

		List<string> playerNames = new List<string>();

		List<string> epicDenDefs = ChartDataObject<EpicDenDef, EpicDenChartData>.GetDefIDs();

		for(int cnt=0; cnt < epicDenDefs.Count; cnt++)
		{
			// All Epic Dens in Chart Data.
			EpicDenDef currentDef = ChartDataObject<EpicDenDef, EpicDenChartData>.GetDefWithDefID(epicDenDefs[cnt]);

			if(currentDef == null)
			{
				continue;
			}

			// Calendar asset that this item is referencing
			CalendarDef currentCalendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(currentDef.calendarRef);

			if(currentCalendarDef == null) 
			{
				continue;
			}

			// Only add EDen Item if within calendar date
			if(currentCalendarDef.isAvailable == true)
			{
				// Only English, French, German, Spanish and Portuguese have name lists; any other
				// language adds no names and leaves the grid empty.
				switch(SingletonManagerBase<GlobalSettingsManager>.instance.language)
				{
					case SystemLanguage.English:
						foreach(string englishName in currentDef.playerNamesEN)
						{
							// The duplicate check preserves first-seen order: dens listing A, B
							// and then B, C give buttons A, B, C.
							if(playerNames.Contains(englishName) == false)
							{
								playerNames.Add(englishName);
							}
						}
						break;

					case SystemLanguage.French:
						
						foreach(string englishName in currentDef.playerNamesFR)
						{
							if(playerNames.Contains(englishName) == false)
							{
								playerNames.Add(englishName);
							}
						}
						break;

					case SystemLanguage.German:
						
						foreach(string englishName in currentDef.playerNamesDE)
						{
							if(playerNames.Contains(englishName) == false)
							{
								playerNames.Add(englishName);
							}
						}
						break;

					case SystemLanguage.Spanish:
						
						foreach(string englishName in currentDef.playerNamesES)
						{
							if(playerNames.Contains(englishName) == false)
							{
								playerNames.Add(englishName);
							}
						}
						break;
						
						
					case SystemLanguage.Portuguese:
						
						foreach(string englishName in currentDef.playerNamesPT)
						{
							if(playerNames.Contains(englishName) == false)
							{
								playerNames.Add(englishName);
							}
						}
						break;
				}
			}
		}


		for(int cnt=0; cnt < playerNames.Count; cnt++)
		{
			UI_Btn_EpicDenSelection epicDenSelectButton = SharedUtils.Instance(btnEpicDenSelection) as UI_Btn_EpicDenSelection;
			epicDenSelectButton.transform.parent = grid.transform;
			epicDenSelectButton.transform.localPosition = SharedUtils.Zero;
			epicDenSelectButton.transform.localRotation = SharedUtils.Identity;
			epicDenSelectButton.transform.localScale = SharedUtils.One;
			
			epicDenSelectButton.Setup(playerNames[cnt]);
		}
		
	    // Repositioning after all children are added lays them out in one pass, and ResetPosition
	    // then returns the scroll view to its start for the new content.
	    grid.Reposition();
		scrollView.ResetPosition();

	}
}
