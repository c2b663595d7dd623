/*
 * Builds the scrolling list of PVP mini-games when the window opens. It reads list definition
 * "22007" and looks up each referenced mini-game, skipping games that have no level. It creates
 * one item per remaining game under the grid, then sorts the grid alphabetically and resets the
 * scroll position.
 */
using UnityEngine;

using FENSANOR.NGUI;

public class UI_Window_PVPGames : UIWindow
{
	public UIGrid gridGameList;
	public UIScrollView scrollGameList;
	
	public UI_PVPGameItem prefabMiniGame;
	
	#region Window Functions

	protected override void OnOpen()
	{
		base.OnOpen();
		
		BuildList();
		UI_HUD.instance.Loading(false);
	}
	#endregion

	#region Building function
	private void BuildList()
	{
		ListDef list = ChartDataObject<ListDef, ListChartData>.GetDefWithDefID("22007", true);
		//loop through list def and extract only the games that have levels for our list
		for (int i = 0; i < list.refs.Count; i++)
		{
			MiniGameDef miniGameDef = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(list.refs[i], true);
			// A null levelRef or "-1" means the game has no level, so it gets no item.
			if ( miniGameDef.levelRef == null || miniGameDef.levelRef == "-1")
				continue;
			
			UI_PVPGameItem item = SharedUtils.Instance(prefabMiniGame) as UI_PVPGameItem;
			
			item.transform.parent = gridGameList.transform;
			
			item.transform.localPosition = SharedUtils.Zero;
			item.transform.localRotation = SharedUtils.Identity;
			item.transform.localScale = SharedUtils.One;

            item.Setup(miniGameDef);
            // The alphabetic grid sorting orders children by GameObject name, so defName sets each
            // item's place.
            item.gameObject.name = miniGameDef.defName;
		}
		gridGameList.sorting = UIGrid.Sorting.Alphabetic;

		gridGameList.repositionNow = true;
		scrollGameList.ResetPosition();		
	}
	
	#endregion
}
