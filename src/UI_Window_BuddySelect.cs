/*
 * Builds buddy rows for a selection list. Each template clone keeps its local transform when
 * parented, takes the parent's layer, uses the compose action and is marked nearby only on the
 * Nearby tab.
 */
using System;
using UnityEngine;

public class UI_Window_BuddySelect : UI_BuddyList
{
	protected override UI_BuddyRow CreateRow(Transform parent, BuddyInfo buddyInfo, UI_BuddyList.BuddyList_Tabs tab)
	{
		UI_BuddyRow uI_BuddyRow = UnityEngine.Object.Instantiate<UI_BuddyRow>(buddyTemplate);
		Transform transform = uI_BuddyRow.transform;
		transform.SetParent(parent.transform, false);
		uI_BuddyRow.gameObject.layer = parent.gameObject.layer;
		uI_BuddyRow.Mode = UI_BuddyRow.RowSelectAction.COMPOSE;
		uI_BuddyRow.SetBuddyInfo(buddyInfo, tab == UI_BuddyList.BuddyList_Tabs.Nearby);
		return uI_BuddyRow;
	}
}
