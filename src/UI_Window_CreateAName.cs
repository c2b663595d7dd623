/*
 * A three-part name generator. UpdateName joins the selected parts as first, a space, then second
 * directly followed by third, and shows the result. On open it hides the avatar creation UI and
 * shows the purchase or create button according to that window's mode. After opening it either
 * randomizes 0.5 s later or shows the current name. OK passes the name and the three localized IDs
 * to OnNameSelected and closes, and Back undoes the open steps.
 */
using System;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_CreateAName : UIWindow
{
	[Serializable]
	public class NameGeneratorSelectors
	{
		public UI_SelectName nameSelector01;

		public UI_SelectName nameSelector02;

		public UI_SelectName nameSelector03;
	}

	public static UI_Window_CreateAName instance;

	public NameGeneratorSelectors nameGenerator;

	public string generatedName;

	public UILabel labelGeneratedName;

	public GameObject groupButtonPurchase;

	public GameObject groupButtonCreate;

	public GameObject groupInitialLoading;

	public Action<string, string, string, string> OnNameSelected;

	/// <summary>
	/// Cleared by the first randomize and set again by OK, so reopening after Back keeps the
	/// earlier choice.
	/// </summary>
	public bool randomizeOnEnable = true;

	protected override void OnOpen()
	{
		base.OnOpen();
		instance = this;
		WindowManager.CloseWindow("UI_Popup_Currency");
		if (UI_Window_AvatarCreate.instance != null)
		{
			SharedUtils.SetActiveUI(groupButtonPurchase, UI_Window_AvatarCreate.instance.selectionMode.mode == UI_Window_AvatarCreate.SelectionMode.Mode.Purchase);
			SharedUtils.SetActiveUI(groupButtonCreate, UI_Window_AvatarCreate.instance.selectionMode.mode == UI_Window_AvatarCreate.SelectionMode.Mode.AccountCreation);
			UI_Window_AvatarCreate.instance.HideUI(true);
		}
		if (UI_Window_Account_Register.instance != null)
		{
			UI_Window_Account_Register.instance.Close();
		}
	}

	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();
		if (randomizeOnEnable)
		{
			// groupInitialLoading stays visible until RandomizeName hides it.
			Invoke("RandomizeName", 0.5f);
		}
		else
		{
			UpdateName();
			SharedUtils.SetActiveUI(groupInitialLoading, false);
		}
	}

	protected override void OnClose()
	{
		base.OnClose();
		if (UI_Window_Account_Register.instance != null)
		{
			UI_Window_Account_Register.instance.Close();
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();
	}

	public void UpdateThirdBarrelLabelsWithGender(bool inFemale)
	{
		nameGenerator.nameSelector03.UpdateLabelsWithGender(inFemale);
	}

	public void UpdateName()
	{
		// No space goes between the second and third parts. For example, "Sun", "Fire" and "fly"
		// give "Sun Firefly".
		generatedName = nameGenerator.nameSelector01.selectedName + " " + nameGenerator.nameSelector02.selectedName + nameGenerator.nameSelector03.selectedName;
		labelGeneratedName.text = generatedName;
		UIUtils.PlayTweenGroup(base.gameObject, 8, true, true, -1f, false, -1f, -1f);
		SingletonManagerBase<AudioManager>.instance.PlaySound("17911");
	}

	public void RandomizeName()
	{
		SharedUtils.SetActiveUI(groupInitialLoading, false);
		nameGenerator.nameSelector01.SelectRandomName();
		nameGenerator.nameSelector02.SelectRandomName();
		nameGenerator.nameSelector03.SelectRandomName();
		SingletonManagerBase<AudioManager>.instance.PlaySound("17912");
		randomizeOnEnable = false;
	}

	public void BtnClicked_OK()
	{
		Dbg.Log("CreateAName.OK");
		if (UI_Window_AvatarSwitch.instance != null)
		{
			WindowManager.CloseWindow("UI_Window_AvatarSwitch");
		}
		if (OnNameSelected != null)
		{
			Dbg.Log(" - callback");
			string localizedID = nameGenerator.nameSelector01.LocalizedID;
			// For reversed languages the second and third IDs are swapped, while generatedName
			// keeps the order that was displayed.
			string localizedID2 = ((!AvatarNameUtils.IsCurrentLanguageReversed()) ? nameGenerator.nameSelector02.LocalizedID : nameGenerator.nameSelector03.LocalizedID);
			string localizedID3 = ((!AvatarNameUtils.IsCurrentLanguageReversed()) ? nameGenerator.nameSelector03.LocalizedID : nameGenerator.nameSelector02.LocalizedID);
			OnNameSelected(generatedName, localizedID, localizedID2, localizedID3);
		}
		randomizeOnEnable = true;
		Close();
	}

	public void BtnClicked_Back()
	{
		Close();
		UI_Window_AvatarCreate.instance.TweenLogInOut(true);
		WindowManager.CloseWindow("UI_Window_CreateUsername");
		// The currency popup that OnOpen closed is reopened, but only in purchase mode.
		if (UI_Window_AvatarCreate.instance.selectionMode.mode == UI_Window_AvatarCreate.SelectionMode.Mode.Purchase)
		{
			WindowManager.OpenWindow("UI_Popup_Currency");
		}
		if (UI_Window_ParentEmail.instance != null)
		{
			UI_Window_ParentEmail.instance.Close();
			// The static references are cleared right after closing, so later null checks see
			// these windows as gone.
			UI_Window_ParentEmail.instance = null;
		}
		if (UI_Window_CreateUsername.instance != null)
		{
			UI_Window_CreateUsername.instance.Close();
			UI_Window_CreateUsername.instance = null;
		}
		if (UI_Window_AvatarCreate.instance != null)
		{
			UI_Window_AvatarCreate.instance.HideUI(false);
		}
	}
}
