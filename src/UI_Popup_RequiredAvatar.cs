/*
 * Fills a popup with icons for the avatars that a treasure hunt or a party allows. The store
 * button then opens the avatar creation window, limited to those same avatars. Each Setup overload
 * stores its def, clones textureHead into gridAnimals once per allowed ID and asks the grid to
 * reposition. The stored def is kept until OnClose because the wait coroutine reads it later to
 * build the filtered list. OnClose then destroys the cloned icons and clears both defs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Popup_RequiredAvatar : UIWindow
{
	public UIGrid gridAnimals;
	public UILabel message;

	/// <summary>
	/// The Setup overload that ran sets one of these, SetupAvatarCreate reads both, and OnClose
	/// nulls them so a reopened popup does not keep the previous def.
	/// </summary>
	private TreasureHuntDef _treasureHuntDef = null;
	private PartyDef _partyDef = null;

	/// <summary>
	/// Template that is cloned once per allowed avatar; the template itself is never reparented.
	/// </summary>
	public UITexture textureHead;

	public void Setup(TreasureHuntDef def, EventDelegate del = null, string messageText = "")
	{
		_treasureHuntDef = def;
		
		// When messageText is null or empty, the label keeps whatever text it already had.
		if (message != null && !string.IsNullOrEmpty(messageText))
		{
			message.text = messageText;
		}
		
		for (int i = 0; i < _treasureHuntDef.allowedAvatars.Count; ++i)
		{
			string avatarDefID = _treasureHuntDef.allowedAvatars[i];
			AvatarDef avatarDef = AvatarChartData.GetDefWithDefID(avatarDefID, true);
			
			// Each clone is parented to the grid with unit scale and a zeroed position, so the
			// grid layout alone decides where it sits.
			UITexture texture = SharedUtils.Instance(textureHead) as UITexture;
			texture.transform.parent = gridAnimals.transform;
			texture.transform.localScale = Vector3.one;
			texture.transform.localPosition = SharedUtils.Zero;
			
			SharedUtils.SetIconUsingImageDefID(avatarDef.iconDefID, texture, SharedUtils.EImageQuality.HQ, null, true);
		}
		
		// Makes the grid lay out the newly added children instead of leaving them stacked at the
		// origin.
		gridAnimals.repositionNow = true;
	}

	public void Setup(PartyDef def, EventDelegate del = null, string messageText = "")
	{
		_partyDef = def;

		if (message != null && !string.IsNullOrEmpty(messageText))
		{
			message.text = messageText;
		}

		for (int i = 0; i < _partyDef.allowedAvatarDefIDs.Count; ++i)
		{
			string avatarDefID = _partyDef.allowedAvatarDefIDs[i];
			AvatarDef avatarDef = AvatarChartData.GetDefWithDefID(avatarDefID, true);
			Dbg.LogError(avatarDef.defName);
			UITexture texture = SharedUtils.Instance(textureHead) as UITexture;
			texture.transform.parent = gridAnimals.transform;
			texture.transform.localScale = Vector3.one;
			texture.transform.localPosition = SharedUtils.Zero;
			// Unlike the treasure hunt overload, this one activates the clone explicitly before
			// its icon is set.
			SharedUtils.SetActiveUI(texture.gameObject, true);
			Dbg.LogError("icon = " + avatarDef.iconDefID);
			
			SharedUtils.SetIconUsingImageDefID(avatarDef.iconDefID, texture, SharedUtils.EImageQuality.HQ, null, false);
		}
		
		gridAnimals.repositionNow = true;
	}

	public void BtnClicked_GotoStore()
	{
		// The coroutine polls once per frame until UI_Window_AvatarCreate.instance exists, so
		// configuration waits for the opened window to appear.
		WindowManager.OpenWindow("UI_Window_AvatarCreate", null);
		// The coroutine runs on SYBEVAN rather than on this window, so it keeps going while windows
		// open and close.
		SYBEVAN.instance.StartCoroutine(WaitForAvatarCreate());
    }

	private System.Collections.IEnumerator WaitForAvatarCreate()
	{
		// Yielding null resumes on the next frame, and there is no timeout, so the loop runs until
		// an instance exists.
		while(UI_Window_AvatarCreate.instance == null)
		{
			yield return null;
		}

		SetupAvatarCreate(UI_Window_AvatarCreate.instance);
	}

	//SetupAvatarCreate - passes in the needed defs to the create avatar window once opened
	private void SetupAvatarCreate(UIWindow window)
	{
		if (UI_Window_AvatarCreate.instance != null)
		{
			List<AvatarDef> filteredAvatars = new List<AvatarDef>();

			// If both defs are set, the party list replaces the treasure hunt list because it is
			// assigned second; if neither is set, the empty list is passed on.
			if (_treasureHuntDef != null)
			{
				filteredAvatars = AvatarChartData.GetDefsWithDefIDs(_treasureHuntDef.allowedAvatars, true);
			}

			if (_partyDef != null)
			{
				filteredAvatars = AvatarChartData.GetDefsWithDefIDs(_partyDef.allowedAvatarDefIDs, true);
			}
			
			// The mode is set before ApplyModeBasedSettings and BuildButtons, so both of them see
			// Purchase mode.
			UI_Window_AvatarCreate.instance.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
			UI_Window_AvatarCreate.instance.ApplyModeBasedSettings();

			UI_Window_AvatarCreate.instance.BuildButtons(filteredAvatars);

			// Closes the windows that led here and then this popup, which leaves the avatar
			// creation window on screen.
			WindowManager.CloseWindow("UI_Window_TreasureHuntMap", true);
			WindowManager.CloseWindow("UI_Window_Parties", true);
			Close();
		}
		else
		{
			// Runs only if the instance is null at this point, and the wait simply starts over.
			SYBEVAN.instance.StartCoroutine(WaitForAvatarCreate());
		}
	}
	
	public void BtnClicked_Cancel()
	{
		Close();
	}
	
	private void OnAvatarSelectionClose(IMessage inMsg)
	{
    }
	
	/// <summary>
	/// On Close we do cleanup
	/// </summary>
	protected override void OnClose()
	{
		// Counts down from the last child to index 1, so the child at index 0 is left in place.
		for(int rows = gridAnimals.transform.childCount - 1; rows > 0; --rows)
		{
			UnityEngine.Object.Destroy(gridAnimals.transform.GetChild(rows).gameObject);
		}

		_partyDef = null;
		_treasureHuntDef = null;

		base.OnClose();
	}
}
