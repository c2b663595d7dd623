/*
 * Button that takes the player from a treasure hunt stop into the avatar customizer in purchase
 * mode and back again. BtnClicked records the stop number and runs OpenStore on SYBEVAN, so the
 * coroutine does not depend on this button staying active. OpenStore closes the map, opens the
 * customizer, hides avatars the hunt disallows, selects the first allowed one and hooks the buy
 * and close buttons. Either button then registers OnAvatarSelectionClose, which reopens the map
 * and restores the recorded stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_Btn_AddAvatar : ManagedBehaviour
{
    public UILabel label;

    public bool _fromTreasureHunt;
    public int _treasureHuntStopNumber;

    private IEnumerator OpenStore()
    {
        //Show the HUD scrim
        UI_Window_HUDScrim hudScrim = WindowManager.OpenWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
        // OpenWindow can return null while the window is loading, so GetWindow is polled each
        // frame until it exists.
        while (hudScrim == null)
        {
            yield return null;
            hudScrim = WindowManager.GetWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
        }

		WindowManager.CloseWindow("UI_Window_TreasureHuntMap", true);
        WindowManager.OpenWindow("UI_Window_AvatarCreate");

        while (UI_Window_AvatarCreate.instance == null)
        {
            //Wait for Customizer to exist before doing work.
            yield return null;
        }

		List<UI_Btn_AvatarSelect> toDisable = new List<UI_Btn_AvatarSelect>();
		UI_Btn_AvatarSelect defaultAvatarSelect = null;

		// A button is hidden only when a hunt definition exists with a non-empty allowedAvatars
		// list lacking its defID; an empty list allows all. The first kept button becomes the
		// default.
		foreach (UI_Btn_AvatarSelect button in UI_Window_AvatarCreate.instance._buttons)
		{
			if (UI_Window_TreasureHuntCreate.instance != null)
			{
				if (UI_Window_TreasureHuntCreate.instance.GetTreasureHuntDef() != null)
				{
					if (UI_Window_TreasureHuntCreate.instance.GetTreasureHuntDef().allowedAvatars.Count > 0)
					{
						if (!UI_Window_TreasureHuntCreate.instance.GetTreasureHuntDef().allowedAvatars.Contains(button.avatarInfo.defID))
						{
							toDisable.Add(button);
							continue;
						}
					}
				}
			}

			if (defaultAvatarSelect == null)
				defaultAvatarSelect = button;
		}

		SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonBuy.gameObject, true);
		for (int i = 0; i < toDisable.Count; i++)
		{
			SharedUtils.SetActive(toDisable[i].gameObject, false);
			// Cleared so a hidden button does not stay selected.
			toDisable[i].isSelected = false;
		}
		toDisable.Clear();

		if (defaultAvatarSelect != null)
		{
			// Waits until the window reports open before simulating the click that centers the
			// grid on the default avatar.
			while (UI_Window_AvatarCreate.instance == null || !UI_Window_AvatarCreate.instance.IsOpen)
			{
				yield return null;
			}

			defaultAvatarSelect.isSelected = true;
			defaultAvatarSelect.gameObject.GetComponent<UICenterOnClick>().OnClick();
		}

		SharedUtils.SetActive(UI_Window_AvatarCreate.instance.group2DUI, false);
		SharedUtils.SetActive(UI_Window_AvatarCreate.instance.group2DUI, true);

		SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonGrid.gameObject, false);

		for (int i = 0; i < 4; i++)
		{
			yield return new WaitForEndOfFrame();
		}

		SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonGrid.gameObject, true);

        hudScrim.Close();

		// Both delegates are declared before the closures so whichever callback fires first can
		// remove both, leaving only one listener added.
		EventDelegate.Callback buyCallBack = null;
		EventDelegate.Callback cancelCallBack = null;
		EventDelegate purchaseCancel = null;
		EventDelegate purchaseBuy = null;
		buyCallBack = delegate ()
		{
			UI_Window_AvatarCreate.instance.buttonBuy.onClick.Remove(purchaseBuy);
			UI_Window_AvatarCreate.instance.purchaseCloseButton.onClick.Remove(purchaseCancel);

			// Removed again in OnAvatarSelectionClose, so the return to the map happens once per
			// purchase visit.
			MessageDispatcher.AddListener("AvatarSelectionClose", OnAvatarSelectionClose);
		};

		cancelCallBack = delegate ()
		{
			UI_Window_AvatarCreate.instance.buttonBuy.onClick.Remove(purchaseBuy);
			UI_Window_AvatarCreate.instance.purchaseCloseButton.onClick.Remove(purchaseCancel);

			MessageDispatcher.AddListener("AvatarSelectionClose", OnAvatarSelectionClose);
		};

		purchaseCancel = new EventDelegate(cancelCallBack);
		purchaseBuy = new EventDelegate(buyCallBack);

		UI_Window_AvatarCreate.instance._cameFromTreasureHunts = true;
		UI_Window_AvatarCreate.instance.buttonBuy.onClick.Add(purchaseBuy);		
		UI_Window_AvatarCreate.instance.purchaseCloseButton.onClick.Add(purchaseCancel);

        UI_BuddyViewer.instance.buddyCardCamera.targetTexture = UI_BuddyViewer.instance.renderTextureBuddyCard;

		SharedUtils.SetLayerRecursively(UI_Window_AvatarCreate.instance.group3DUI, LayerMask.NameToLayer("UI3D"));

		// Mode is set before ApplyModeBasedSettings, which applies it.
		UI_Window_AvatarCreate.instance.selectionMode.mode = UI_Window_AvatarCreate.SelectionMode.Mode.Purchase;
		UI_Window_AvatarCreate.instance.ApplyModeBasedSettings();

		SharedUtils.SetActive(UI_Window_AvatarCreate.instance.buttonBuy.gameObject, true);
	}

	private void OnAvatarSelectionClose(IMessage inMsg)
	{
		MessageDispatcher.RemoveListener("AvatarSelectionClose", OnAvatarSelectionClose);
		SYBEVAN.instance.StartCoroutine(WaitForTreasureHuntMap());
	}

	private IEnumerator WaitForTreasureHuntMap()
	{
		UI_Window_HUDScrim hudScrim = WindowManager.OpenWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
		while (hudScrim == null)
		{
			//Wait for scrim to exist before doing work.
			yield return null;
			hudScrim = WindowManager.GetWindow("UI_Window_HUDScrim") as UI_Window_HUDScrim;
		}

		// Runs on SYBEVAN for the same reason as OpenStore.
		hudScrim.Setup(true);

		//Open up the treasurehunt map again
		WindowManager.OpenWindow("UI_Window_TreasureHuntMap");

		while (UI_Window_TreasureHuntMap.instance == null)
		{
			//Wait for window to exist before calling into it.
			yield return null;
		}

		//Close the HUD scrim
		hudScrim.Close();

		//Highlight the last selected treasure hunt position
		UI_Window_TreasureHuntMap.instance.UpdateToSelectedTreasureHunt(_treasureHuntStopNumber);

		// The create window may appear after the map, so calls into it wait for its instance.
		while(UI_Window_TreasureHuntCreate.instance == null)
		{
			yield return null;
		}

		//Udpate the treasure hunt details
		UI_Window_TreasureHuntCreate.instance.SetTreasureHuntCreateBtn(UI_Window_TreasureHuntMap.instance.treasureHuntCreateButtons[_treasureHuntStopNumber]);
		UI_Window_TreasureHuntCreate.instance.SetMode(UI_Window_TreasureHuntCreate.Mode.Start);
	}

	public void BtnClicked()
	{
		// The stop number is read here, before OpenStore closes the map, and kept for the return
		// trip.
		UI_Window_TreasureHuntCreate huntWindow = WindowManager.GetWindow("UI_Window_TreasureHuntCreate") as UI_Window_TreasureHuntCreate;
		_treasureHuntStopNumber = huntWindow.GetStopNumber();
		SYBEVAN.instance.StartCoroutine(OpenStore());
	}

	public void Setup(string defID, bool fromTreasureHunt = false)
	{
		_fromTreasureHunt = fromTreasureHunt;
		label.text = LocalizationChartData.GetString("20575");
	}
}
