/*
 * Lists the signed-in user's avatars as buttons in a scrolling grid, so the player can switch to
 * one, recycle one or add a new one. Opening registers network listeners for switch and recycle
 * replies, hides the HUD and starts a coroutine that clears and rebuilds the buttons. Closing
 * removes those listeners and restores the HUD. A successful switch reply for the local user
 * closes the window, and a successful recycle reply rebuilds the list. The static instance is set
 * only while the window is open, so other windows can check for it.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_AvatarSwitch : UIWindow
{
	public static UI_Window_AvatarSwitch instance;

	public UIGrid grid;

	public UIScrollView scroll;

	public UI_Btn_AvatarSelect buttonPrefab;

	public UILabel labelInventoryCount;

	public GameObject groupHide;

	public GameObject groupRecycleButton;

	public GameObject groupLoading;

	private List<UI_Btn_AvatarSelect> _buttons = new List<UI_Btn_AvatarSelect>();

	private Vector3 scaleUP = new Vector3(1.9f, 1.9f, 1.9f);

	/// <summary>
	/// The avatar filter. When a party def exists, its list is used even if that list is empty.
	/// Otherwise the level's list is used, but only when it has entries. Null means there is no
	/// filter.
	/// </summary>
	private List<string> _allowedAvatarDefIDs
	{
		get
		{
			if (LevelManager.instance.currentPartyDef != null)
			{
				return LevelManager.instance.currentPartyDef.allowedAvatarDefIDs;
			}
			if (LevelManager.instance.currentLevelDef != null && LevelManager.instance.currentLevelDef.allowedAvatars.Count > 0)
			{
				return LevelManager.instance.currentLevelDef.allowedAvatars;
			}
			return null;
		}
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		instance = this;
		BuildButtons();
		MessageDispatcher.AddListener("Network.as", OnAvatarSwitch);
		MessageDispatcher.AddListener("Network.ak", OnRecycle);
		UI_HUD.instance.SetVisibility(false);
		// The recycle button is shown only when the user owns more than one avatar.
		SharedUtils.SetActiveUI(groupRecycleButton, UserInfo.Me.User.Avatars.Count > 1);
	}

	protected override void OnClose()
	{
		base.OnClose();
		instance = null;
		// The HUD comes back only if the avatar creation window is not open, because
		// BtnClicked_AddAvatar closes this window after opening that one.
		UI_HUD.instance.SetVisibility(UI_Window_AvatarCreate.instance == null);
		MessageDispatcher.RemoveListener("Network.as", OnAvatarSwitch);
		MessageDispatcher.RemoveListener("Network.ak", OnRecycle);
	}

	public override void MUpdate()
	{
		base.MUpdate();
		// The inventory count label is rewritten on every update.
		labelInventoryCount.text = SharedUtils.GetInventoryCountString(SharedUtils.EInventoryType.AVATAR);
	}

	private void OnRecycle(IMessage inMsg)
	{
		Dbg.Log("UI_Window_AvatarSwitch OnRecycle");
		DictionaryMessage dictionaryMessage = (DictionaryMessage)inMsg;
		bool flag = (bool)dictionaryMessage["success"];
		if (flag)
		{
			BuildButtons();
			SharedUtils.SetActiveUI(groupRecycleButton, UserInfo.Me.User.Avatars.Count > 1);
		}
		else
		{
			Dbg.LogError("======================== Failure OnRecycle");
		}
	}

	/// <summary>
	/// A button for an avatar on a treasure hunt is still created, but disabled. A prepended button
	/// gets a name prefix and is placed first both in the list and among its siblings, and the grid
	/// is then repositioned and refreshed at once. An appended button relies on the caller to
	/// reposition the grid.
	/// </summary>
	private void CreateButton(AvatarInfo inAvInfo, bool inIsOwned, bool prepend = false)
	{
		UI_Btn_AvatarSelect uI_Btn_AvatarSelect = SharedUtils.Instance(buttonPrefab) as UI_Btn_AvatarSelect;
		if (inAvInfo.IsOnTreasureHunt)
		{
			Dbg.LogError("TreasureHunt id: " + inAvInfo.TreasureHuntID);
			uI_Btn_AvatarSelect.isEnabled = false;
		}
		uI_Btn_AvatarSelect.transform.parent = grid.transform;
		uI_Btn_AvatarSelect.transform.localPosition = SharedUtils.Zero;
		uI_Btn_AvatarSelect.transform.localRotation = SharedUtils.Identity;
		uI_Btn_AvatarSelect.transform.localScale = buttonPrefab.transform.localScale;
		uI_Btn_AvatarSelect.transform.SetLayer(grid.gameObject.layer);
		uI_Btn_AvatarSelect.Setup(inAvInfo, this, inIsOwned);
		if (prepend)
		{
			uI_Btn_AvatarSelect.name = "ZZZZ " + uI_Btn_AvatarSelect.name;
			_buttons.Insert(0, uI_Btn_AvatarSelect);
			uI_Btn_AvatarSelect.transform.SetAsFirstSibling();
			grid.repositionNow = true;
			scroll.ResetPosition();
			RefreshNGUI();
		}
		else
		{
			_buttons.Add(uI_Btn_AvatarSelect);
		}
	}

	private void BuildButtons()
	{
		StartCoroutine(BuildButtonsCoroutine());
	}

	private void ClearButtons()
	{
		Dbg.Log("BuildButtons");
		_buttons.Clear();
		// Children whose name contains the add-button marker are kept. Destroy only takes effect
		// at the end of the frame, so the child indices stay stable during this loop, and the
		// coroutine waits a frame after clearing.
		for (int i = 0; i < grid.transform.childCount; i++)
		{
			Transform child = grid.transform.GetChild(i);
			if (!child.gameObject.name.Contains("00AA_Add"))
			{
				Object.Destroy(child.gameObject);
			}
		}
		scroll.ResetPosition();
	}

	private IEnumerator BuildButtonsCoroutine()
	{
		UI_HUD.instance.Loading(true);
		Dbg.Log("BuildButtonsCoroutine");
		ClearButtons();
		yield return new WaitForEndOfFrame();
		int animalCount = 0;
		// _buttons was just cleared, so this branch is taken unless something added buttons during
		// the frame wait.
		if (_buttons.Count == 0)
		{
			if (NetworkManager.IsLoggedIn)
			{
				foreach (AvatarInfo avatar in UserInfo.Me.User.Avatars)
				{
					// An avatar passes when there is no filter, the filter is empty, or the filter
					// lists its defID. The property is evaluated again for each avatar.
					if (_allowedAvatarDefIDs == null || _allowedAvatarDefIDs.Count == 0 || _allowedAvatarDefIDs.Contains(avatar.defID))
					{
						CreateButton(avatar, true);
						animalCount++;
					}
				}
			}
		}
		else if (_buttons.Count > 0)
		{
			_buttons[0].UpdateAvatar();
		}
		// This yields the value true, which Unity treats as a one-frame wait after asking the grid
		// to reposition.
		yield return grid.repositionNow = true;
		if (UserInfo.Me.User != null && UserInfo.Me.User.Avatars != null)
		{
			scroll.enabled = true;
			grid.maxPerLine = 1;
			grid.transform.localScale = scaleUP;
			// Zero or one matching avatar is centred, while two or more are left-aligned. For
			// example, three allowed avatars give animalCount 3 and a left pivot.
			if (animalCount <= 1)
			{
				grid.pivot = UIWidget.Pivot.Center;
				scroll.contentPivot = UIWidget.Pivot.Center;
			}
			else if (animalCount >= 2)
			{
				grid.pivot = UIWidget.Pivot.Left;
				scroll.contentPivot = UIWidget.Pivot.Left;
			}
			grid.repositionNow = true;
		}
		// The loading indicator stays up for 0.6 s while the grid settles. Then the grid is
		// re-zeroed and the scroll is reset, and RefreshNGUI runs 0.2 s later.
		yield return new WaitForSeconds(0.6f);
		UI_HUD.instance.Loading(false);
		grid.transform.localPosition = SharedUtils.Zero;
		scroll.ResetPosition();
		yield return new WaitForSeconds(0.2f);
		RefreshNGUI();
	}

	public void BtnClicked_AddAvatar()
	{
		WindowManager.OpenWindow("UI_Window_AvatarCreate");
		// The wait runs on SYBEVAN.instance rather than on this window, which closes itself once
		// the creation window has been set up.
		SYBEVAN.instance.StartCoroutine(WaitForAvatarCreate());
	}

	private IEnumerator WaitForAvatarCreate()
	{
		while (UI_Window_AvatarCreate.instance == null)
		{
			yield return null;
		}
		SetupAvatarCreate(UI_Window_AvatarCreate.instance);
	}

	/// <summary>
	/// Puts the creation window into purchase mode, rebuilds its buttons, marks it as opened from
	/// here and then closes this window. If the creation window does not exist yet, the wait is
	/// started again.
	/// </summary>
	private void SetupAvatarCreate(UIWindow window)
	{
		if (UI_Window_AvatarCreate.instance != null)
		{
			UI_Window_AvatarCreate.instance.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
			UI_Window_AvatarCreate.instance.ApplyModeBasedSettings();
			UI_Window_AvatarCreate.instance.BuildButtons(null);
			UI_Window_AvatarCreate.instance.cameFromSwitchWindow = true;
			Close();
		}
		else
		{
			SYBEVAN.instance.StartCoroutine(WaitForAvatarCreate());
		}
	}

	public void RefreshNGUI()
	{
		// Deactivating and then reactivating the grid object makes its children go through disable
		// and enable again.
		SharedUtils.SetActiveUI(grid.gameObject, false);
		SharedUtils.SetActiveUI(grid.gameObject, true);
	}

	/// <summary>
	/// Choosing the current avatar simply closes the window. If the level disallows the avatar, or
	/// the player is in a no-switch trigger and picks a different def, a localized popup is queued
	/// and the window closes. Otherwise the request goes to AvatarManager.
	/// </summary>
	public void Switch(AvatarInfo avInfo)
	{
		if (avInfo == UserInfo.Me.User.CurrentAvInfo)
		{
			Dbg.LogWarning("Closing windows b/c I chose avatar that I am");
			Close();
		}
		else if (!LevelManager.instance.currentLevelDef.IsAvatarAllowed(avInfo.defID) || (Avatar_Local.instance.isInNoSwitchTrigger && avInfo.defID != Avatar_Local.instance.actor.avatarDef.defID))
		{
			Dbg.LogError("Queueing");
			// These flags recompute the same two conditions, only for logging.
			bool flag = !LevelManager.instance.currentLevelDef.IsAvatarAllowed(avInfo.defID);
			bool flag2 = Avatar_Local.instance.isInNoSwitchTrigger && avInfo.defID != Avatar_Local.instance.actor.avatarDef.defID;
			Dbg.LogError("Popup! " + flag + ", " + flag2);
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("18824"), string.Empty);
			Close();
		}
		else
		{
			AvatarManager.instance.AvatarSwitch(avInfo);
		}
	}

	private void OnLoadScreen()
	{
		RoomXtHandler.RequestJoinRoom(ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID("1446"));
	}

	private void OnAvatarSwitch(IMessage inMsg)
	{
		DictionaryMessage dictionaryMessage = (DictionaryMessage)inMsg;
		bool flag = (bool)dictionaryMessage["success"];
		AvatarInfo avatarInfo = (AvatarInfo)dictionaryMessage["avInfo"];
		// Replies about other users are ignored.
		if (flag && avatarInfo.userName == UserInfo.Me.UserName)
		{
			Close();
		}
	}

	public void BtnClicked_RecycleAvatar()
	{
		SYBEVAN.instance.StartCoroutine(OpenRecycleWindow(UI_Window_RecycleItem.ERecycleType.AVATAR));
	}

	private IEnumerator OpenRecycleWindow(UI_Window_RecycleItem.ERecycleType inType)
	{
		// Waits on UpdateServer, which lasts about one frame's duration. It then opens the recycle
		// window and polls every frame until it exists before calling Setup.
		yield return SYBEVAN.instance.StartCoroutine(UpdateServer());
		WindowManager.OpenWindow("UI_Window_RecycleItem");
		while (UI_Window_RecycleItem.instance == null)
		{
			yield return null;
		}
		UI_Window_RecycleItem.instance.Setup(inType);
	}

	private IEnumerator UpdateServer()
	{
		yield return new WaitForSeconds(Time.deltaTime);
	}
}
