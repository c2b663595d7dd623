/*
 * A trade list that empties its grid each time it is enabled and whose empty-state label names the
 * user the request window is addressed to.
 */
using UnityEngine;

public class UI_Window_Trade_List_Request : UI_Window_Trade_List_Base
{
	public UI_Window_Trade_Request requestWindow;
	public UILabel labelNoItems;

	public override void MOnEnable()
	{
		base.MOnEnable();
	
		// remove from the grid
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			Transform child = grid.transform.GetChild(i);
			GameObject.Destroy(child.gameObject);
		}
		
		// clear the list
		tradeItems.Clear();
	}

	//-------------------------------------------------
	public void Setup(UserInfo inUser)
	{
		labelNoItems.text = LocalizationChartData.Format("18727", requestWindow.User.GetUserName(true));
	}
}
