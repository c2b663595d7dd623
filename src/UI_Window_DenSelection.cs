/*
 * Lists the player's den rooms as buttons in a scrolling grid, with the active den first and the
 * rest in reverse stored order. While the window is open it hides the den customize bottom and top
 * menus; on close it shows them again, destroys the buttons and shows the chat history panel.
 * Other buttons teleport to a fixed level, open the in-app purchase window with every den IAP
 * reference, or start the recycle flow. That flow sends the den state, waits briefly, opens the
 * recycle window and sets it up once it exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_DenSelection : UIWindow
{	
	public UIGrid  grid;
	public UI_Btn_DenSelectItem btnDenSelectionPrefab;
	public UIScrollView scrollView;

	public GameObject groupRecycleButton;
	public GameObject groupInventoryCount;
	public UILabel    labelInventoryCount;
	


	protected override void OnOpen()
	{
		base.OnOpen();

		BuildDenButtons();

		// The recycle button appears only when the player owns at least one den room.
		SharedUtils.SetActiveUI(groupRecycleButton , UserInfo.Me.User.denRooms.Count > 0);

		if(UI_DenCustomize.instance != null)
		{
			SharedUtils.SetActiveUI(UI_DenCustomize.instance.groupBottom , false);
			SharedUtils.SetActiveUI(UI_DenCustomize.instance.groupTopMenu , false);
		}
	}
	protected override void OnClose()
	{
		if(UI_DenCustomize.instance != null)
		{
			SharedUtils.SetActiveUI(UI_DenCustomize.instance.groupBottom , true);
			SharedUtils.SetActiveUI(UI_DenCustomize.instance.groupTopMenu , true);
		}

		ClearButtons();

		SharedUtils.SetActiveUI(UI_ChatHistory.instance.chatHistory.panelChatHistoryPanel.gameObject , true);
	}
	public override void MUpdate()
	{
		base.MUpdate();

		// The inventory count label is refreshed every frame while the window is open.
		labelInventoryCount.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.DEN);
	}
	private void ClearButtons()
	{
		// Destroy takes effect at the end of the frame, so the child count stays fixed during this
		// loop and every index remains valid.
		for(int i = 0; i < grid.transform.childCount; i++)
		{
			Transform child = grid.transform.GetChild(i);
			// The child named "00" is kept; every other child is removed.
			if(child.name != "00")
			{
				Destroy(child.gameObject);
			}
		}
	}
	private void BuildDenButtons()
	{
		ClearButtons();

		// With more than four rooms the grid and scroll content are pivoted to the left, so the
		// list starts at the left edge and scrolls.
		if(UserInfo.Me.User.denRooms.Count > 4)
		{
			grid.pivot = UIWidget.Pivot.Left;
			scrollView.contentPivot = UIWidget.Pivot.Left;
		}

		List<DenRoomItemInfo> denRooms = new List<DenRoomItemInfo>();

		//build reversed list
		for(int i = UserInfo.Me.User.denRooms.Count - 1; i >= 0; i--)
		{
			denRooms.Add(UserInfo.Me.User.denRooms[i]);
		}

		// The first pass adds only the active den, so it always appears first in the grid.
		for(int i = 0; i < denRooms.Count; i++)
		{
			DenRoomItemInfo denRoomItemInfo = denRooms[i];
			if(denRoomItemInfo.invIndex != UserInfo.Me.ActiveDenRoomInvId)
			{
				continue;
			}

			UI_Btn_DenSelectItem den = (UI_Btn_DenSelectItem)SharedUtils.Instance(btnDenSelectionPrefab);
			den.transform.parent     = grid.transform;
			den.transform.localScale = SharedUtils.One;
			den.transform.localPosition = SharedUtils.Zero;
			den.transform.localRotation = SharedUtils.Identity;
			den.Setup(denRoomItemInfo);
		}
		// The second pass adds every other den in reversed order; with rooms A, B, C and B active,
		// the final order is B, C, A.
		for(int i = 0; i < denRooms.Count; i++)
		{
			DenRoomItemInfo denRoomItemInfo = denRooms[i];
			if(denRoomItemInfo.invIndex == UserInfo.Me.ActiveDenRoomInvId)
			{
				continue;
			}

			UI_Btn_DenSelectItem den = (UI_Btn_DenSelectItem)SharedUtils.Instance(btnDenSelectionPrefab);
			den.transform.parent     = grid.transform;
			den.transform.localScale = SharedUtils.One;
			den.transform.localPosition = SharedUtils.Zero;
			den.transform.localRotation = SharedUtils.Identity;
			den.Setup(denRoomItemInfo);
		}

		grid.repositionNow = true;
		// The scroll position is reset after a short delay, once the grid has had time to
		// reposition the new buttons.
		Invoke("ResetScroll" , 0.2f);
	}
	private void ResetScroll()
	{
		scrollView.ResetPosition();
	}

	// ===========================================================
	// UI Messages
	// -----------------------------------------------------------
	public void BtnClicked_Close()
	{
		Close();
	}
	public void BtnClicked_VisitDenStore()
	{
		LevelManager.instance.TeleportToLevel("3135" , true , true);
	}
	public void BtnClicked_OpenIAP()
	{
		// Every IAP reference from every den definition is collected; duplicates are kept.
		List<string> denDefIds = ChartDataObject<DenDef, DenChartData>.GetDefIDs();
		List<string> iapRefs = new List<string>();
	
		for(int i = 0; i < denDefIds.Count; i++)
		{
		    DenDef denDef = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(denDefIds[i] , true);

		    List<string> refs = denDef.iapRefArray;
		
		    for(int j = 0; j < refs.Count; j++)
		    {    
		        iapRefs.Add(refs[j]);
		    }
		}

		UI_Window_IAP.Open(iapRefs);
	}
	public void BtnClicked_RecycleDen()
	{
		SYBEVAN.instance.StartCoroutine(OpenRecycleWindow(UI_Window_RecycleItem.ERecycleType.DEN));
	}
	private IEnumerator OpenRecycleWindow(UI_Window_RecycleItem.ERecycleType inType)
	{
		// The den state is sent before the recycle window opens.
		SendDenStateChange();
		yield return SYBEVAN.instance.StartCoroutine(UpdateServer());
		WindowManager.OpenWindow("UI_Window_RecycleItem");
		// Waits frame by frame until the recycle window has registered its static instance,
		// because Setup must be called on it.
		while (UI_Window_RecycleItem.instance == null)
		{
			yield return null;
		}
		if (SingletonManagerBase<DenItemManager>.instance != null)
		{
			SingletonManagerBase<DenItemManager>.instance.ResetDenItem();
		}
		UI_Window_RecycleItem.instance.Setup(inType);
	}
	private void SendDenStateChange()
	{
		if (SingletonManagerBase<DenItemManager>.instance != null)
		{
			SingletonManagerBase<DenItemManager>.instance.SendDenStateChange();
		}
	}
	private IEnumerator UpdateServer()
	{
		//increase the time here to synch the den before recycling window
		yield return new WaitForSeconds(Time.deltaTime);
	}
}
