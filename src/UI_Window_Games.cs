/*
 * Fills a grid with one minigame button per playable entry of a configured list, then sorts the
 * grid alphabetically by button name and resets the scroll view. The PVP tab closes this window,
 * shows the loading indicator and opens the PVP games window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Window_Games : FENSANOR.NGUI.UIWindow {
	
	public UIGrid gridGameList;
	public UIScrollView scrollGameList;
	public UI_Btn_MiniGame prefabMiniGame;
	
	protected override void OnOpen() {
		base.OnOpen();
		
		BuildList();
        UI_HUD.instance.Loading(false);
	}
	
	private void BuildList() {
		List<MiniGameDef> _miniGameList = createMinigameList(ChartDataObject<ListDef,ListChartData>.GetDefWithDefID("26346"));//all playable minigames for user
		List<MiniGameDef> _miniGameInProgressList = new List<MiniGameDef>();
		
		for (int i = 0; i < _miniGameList.Count; i++) {
			MiniGameDef _minigameDef = _miniGameList[i];
			
			UI_Btn_MiniGame _miniGameBtn = SharedUtils.Instance(prefabMiniGame) as UI_Btn_MiniGame;
			bool _resume = _miniGameInProgressList.Contains(_minigameDef);
			
			// Parented to the grid with its local transform reset, so only the grid positions it.
			_miniGameBtn.transform.parent = gridGameList.transform;			
			_miniGameBtn.transform.localPosition = SharedUtils.Zero;
			_miniGameBtn.transform.localRotation = SharedUtils.Identity;
			_miniGameBtn.transform.localScale = SharedUtils.One;
			
			_miniGameBtn.Setup(_minigameDef,_resume);
			// Named after the def, so Alphabetic sorting orders the buttons by defName.
			_miniGameBtn.name = _minigameDef.defName;
		}
		
		// The sort and reposition are applied after every button exists, and the scroll view is
		// reset to match the new layout.
		gridGameList.sorting = UIGrid.Sorting.Alphabetic;
		
		gridGameList.repositionNow = true;
		scrollGameList.ResetPosition();
	}
	
	private List<MiniGameDef> createMinigameList(ListDef listDef) {
		List<MiniGameDef> miniGameList = new List<MiniGameDef>();
		
		for (int i = 0; i < listDef.refs.Count; i++) {
			MiniGameDef def = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(listDef.refs[i]);
			
			if (def.levelRef != null && def.levelRef != "-1")
			{//only minigames with levelRef are actual playable games here. Otherwise will just be reserved ids
				miniGameList.Add(ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(listDef.refs[i]));
			}
		}
		return miniGameList;
	}

    public void BtnClickedPVPTab()
    {
        WindowManager.CloseWindow("UI_Window_Games");
        UI_HUD.instance.Loading(true);
        WindowManager.OpenWindow("UI_Window_PVPGames");
    }
}
