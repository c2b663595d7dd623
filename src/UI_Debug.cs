/*
 * Runs the in-game debug panel. The instance registered on enable lets the static Hide and Show
 * toggle its UIRoot, and MStart fills a level list with one button per LevelChartData def once
 * that chart exists. Camera and avatar-scale sliders map their 0..1 position linearly onto fixed
 * ranges and write the result straight into PlayerCamera.OptionsCurrent or the local avatar.
 * InitSliders sets the starting positions from current values. The remaining buttons toggle
 * sub-panels, grant currency, clear local or server data, and send server requests.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_Debug : ManagedBehaviour
{
	public static UI_Debug instance = null;
	/// <summary>
	/// Does nothing before an instance has been enabled or when it has no UIRoot child; Show
	/// behaves the same way.
	/// </summary>
	public static void Hide()
	{
		if (instance != null)
		{
			UIRoot root = instance.gameObject.GetComponentInChildren<UIRoot>();
			if (root != null)
			{
				root.gameObject.SetActive(false);
			}
		}
	}
	public static void Show()
	{
		if (instance != null)
		{
			UIRoot root = instance.gameObject.GetComponentInChildren<UIRoot>();
			if (root != null)
			{
				root.gameObject.SetActive(true);
			}
		}
	}

	public enum Debug_Menu
	{
		DEBUG,
		LOG
	}

	public GameObject debugOptionsMenu;
	public UILabel m_FPS;
	public UILabel labelBuildID;
	public GameObject debugInfo;
	public GameObject soundMixer;
	/// <summary>
	/// Unity does not serialize static fields, so this is not set from the Inspector. Both Fabrika
	/// toggles need it assigned before use.
	/// </summary>
	public static GameObject fabrikaLogin;
	public GameObject groupCamera;
	public GameObject groupScale;
	public UILabel labelStackTrace;
	public bool stackTraceSelected = false;
	public UI_DebugItem debugitemPrefab;
	public UILabel labelFabrikaLogin;
	public UIButton buttonFabrikaLogin;
	public GameObject groupOnOff;
	private Debug_Menu _desiredMenu;


	public override void MOnEnable()
	{
		base.MOnEnable();
		instance = this;
		// The login button is clickable only while the auth token is null or empty.
		buttonFabrikaLogin.isEnabled = string.IsNullOrEmpty(Fabrika.authToken);
		SYBEVAN.instance.StartCoroutine(InitSliders());
	}

	public override void MStart()
	{
		base.MStart();
		labelBuildID.text = SingletonManagerBase<GlobalSettingsManager>.instance.currentBuild;
		SYBEVAN.instance.StartCoroutine( SetupLevels() );
	}

	/// <summary>
	/// Polls once per frame until the level chart exists. It then builds every button in one pass
	/// and repositions the grid and scroll view once at the end.
	/// </summary>
	IEnumerator SetupLevels() 
	{
		while(ChartDataObject<LevelDef, LevelChartData>.instance == null)
			yield return null;
		
		for(int ii = 0; ii < ChartDataObject<LevelDef, LevelChartData>.instance.defList.Count; ii++)
		{
			// The local transform is reset after reparenting so each button starts at the grid
			// origin before Reposition lays the buttons out.
			UI_Btn_Dbg_LevelItem btn = SharedUtils.Instance(levelList.buttonPrefab) as UI_Btn_Dbg_LevelItem;

			btn.transform.parent = levelList.grid.transform;
			btn.transform.localPosition = SharedUtils.Zero;
			btn.transform.localRotation = SharedUtils.Identity;
			btn.transform.localScale = SharedUtils.One;

			LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.instance.defList[ii]; 
			btn.Setup( levelDef.defID );
		}

		levelList.grid.Reposition();
		levelList.scrollView.ResetPosition();
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Nothing here updates until Core.loaded, including the level list's open state.
		if (!Core.loaded)
		{
			return;
		}
		m_FPS.text = SingletonManagerBase<PlatformManager>.instance.fpsCurrentString;

		SharedUtils.SetActiveUI(levelList.groupOpen, levelList.isOpen);
	}



	#region debugShit

	#region camera

	[System.Serializable]
	public class CameraAttribute
	{
		public UISlider slider;
		public UILabel labelValue;
	}

	public CameraAttribute cameraZoomMin;
	public CameraAttribute cameraZoomMax;
	public CameraAttribute cameraHeight;
	public CameraAttribute cameraTiltMin;
	public CameraAttribute cameraTiltMax;

	public CameraAttribute avatarScale;




	private void SetSliderValue(float inValue, float inMin, float inMax, UISlider inSlider)
	{
		inSlider.value = SharedUtils.GetPercentage(inValue, inMin, inMax);
	}
	/// <summary>
	/// Converts the slider position through SharedUtils.GetValueFromPercentage over inMin..inMax.
	/// It writes the result with two decimals and returns it.
	/// </summary>
	private float Slider(float inValue, float inMin, float inMax, UISlider inSlider, UILabel inLabel)
	{
		float sliderValue = SharedUtils.GetValueFromPercentage(inSlider.value, inMin, inMax);
		inLabel.text = sliderValue.ToString("f2");
		return sliderValue;
	}

	private IEnumerator InitSliders()
	{
		// This is a one-time check, not a wait: if either instance is missing, the coroutine ends
		// and no slider is set.
		while (LevelBase.instance == null || Avatar_Local.instance == null)
		{
			yield break;
		}

		float value = 0;


		//1.CAMERA
		if (groupCamera.activeSelf)
		{
			value = SharedUtils.GetPercentage(PlayerCamera.instance.MinZoomLevel, -10, 0);
			cameraZoomMin.slider.value = value;

			value = SharedUtils.GetPercentage(PlayerCamera.instance.MaxZoomLevel, 0, 10);
			cameraZoomMax.slider.value = value;


			value = SharedUtils.GetPercentage(PlayerCamera.instance.OptionsCurrent.height, -5, 5);
			cameraHeight.slider.value = value;

			value = SharedUtils.GetPercentage(PlayerCamera.instance.OptionsCurrent.minTilt, -60, 60);
			cameraTiltMin.slider.value = value;

			value = SharedUtils.GetPercentage(PlayerCamera.instance.OptionsCurrent.maxTilt, -60, 60);
			cameraTiltMax.slider.value = value;

		}
		//3.SCALE
		if (groupScale.activeSelf)
		{
			value = SharedUtils.GetPercentage(Avatar_Local.instance.actor.avatarScale, 0.5f, 3);
			this.avatarScale.slider.value = value;
		}
	}

	/// <summary>
	/// Maps the slider from 0..1 onto -10..0 as 10 * s - 10. For example, s = 0.5 puts -5.00 on the
	/// label and -5 in minZoomLevel.
	/// </summary>
	public void ChangeZoomMin()
	{
		float limitMin = -10;
		float limitMax = 0;


		float difference = limitMax - limitMin;
		float value = (difference * cameraZoomMin.slider.value) + limitMin;
		float valueFloat = value;
		cameraZoomMin.labelValue.text = valueFloat.ToString("f2");
		PlayerCamera.instance.OptionsCurrent.minZoomLevel = valueFloat;

	}

	public void ChangeZoomMax()
	{
		float limitMin = 0;
		float limitMax = 10;

		float difference = limitMax - limitMin;
		float value = (difference * cameraZoomMax.slider.value) + limitMin;
		float valueFloat = value;
		cameraZoomMax.labelValue.text = valueFloat.ToString("f2");
		PlayerCamera.instance.OptionsCurrent.maxZoomLevel = valueFloat;

	}


	public void ChangeHeight()
	{
		float limitMin = -5;
		float limitMax = 5;

		float difference = limitMax - limitMin;
		float value = (difference * cameraHeight.slider.value) + limitMin;
		float valueFloat = value;
		cameraHeight.labelValue.text = valueFloat.ToString("f2");
		PlayerCamera.instance.OptionsCurrent.height = valueFloat;
	}

	/// <summary>
	/// The tilt range is -60..60, so s = 0.25 gives 120 * 0.25 - 60 = -30.
	/// </summary>
	public void ChangeTiltMin()
	{
		float limitMin = -60;
		float limitMax = 60;

		float difference = limitMax - limitMin;
		float value = (difference * cameraTiltMin.slider.value) + limitMin;
		float valueFloat = value;
		cameraTiltMin.labelValue.text = valueFloat.ToString("f2");
		PlayerCamera.instance.OptionsCurrent.minTilt = valueFloat;
	}

	public void ChangeTiltMax()
	{
		float limitMin = -60;
		float limitMax = 60;

		float difference = limitMax - limitMin;
		float value = (difference * cameraTiltMax.slider.value) + limitMin;
		float valueFloat = value;
		cameraTiltMax.labelValue.text = valueFloat.ToString("f2");
		PlayerCamera.instance.OptionsCurrent.maxTilt = valueFloat;
	}
	#endregion


	#region scale
	/// <summary>
	/// The range is 0.25..3, so s = 0.2 gives 2.75 * 0.2 + 0.25 = 0.8. Debug_ChangeScale is called
	/// after the new value is written.
	/// </summary>
	public void ChangeScale()
	{

		float limitMin = 0.25f;
		float limitMax = 3;
		float difference = limitMax - limitMin;
		float value = (difference * avatarScale.slider.value) + limitMin;
		float valueFloat = value;
		avatarScale.labelValue.text = valueFloat.ToString("f2");
		Avatar_Local.instance.actor.avatarScale = valueFloat;

		Avatar_Local.instance.actor.Debug_ChangeScale();
	}
	#endregion

	#endregion





	#region event

	public void BtnClicked_TutorialTeleport()
	{
		RoomXtHandler.RequestRoomFFM();
	}
	#endregion


	public void StackTraceWindowToggle()
	{
	}


	public void RefreshScrolls()
	{

	}

	public void BtnClicked_GiveAllAccessories()
	{
		WindowManager.QueuePopupOK("All items awarded!", "Success");
	}

	public void BtnClicked_ClearLocalData()
	{
		ClearData();
		WindowManager.QueuePopupOK("Local Data Cleared!", "Success");
	}

	/// <summary>
	/// Static so it can run without the panel. Caching.CleanCache returns false while the cache is
	/// in use, and local saves are deleted either way.
	/// </summary>
	public static void ClearData()
	{
		if (Caching.CleanCache())
		{
			Dbg.LogWarning("Successfully cleaned all cache");
		}
		else
		{
			Dbg.LogWarning("Cache in use");
		}

		LocalSaveManager.DeleteAll();
	}

	public void BtnClicked_GiveGems()
	{
		// Adds 1000 and formats with "#,0", so 12345 shows as 12,345 using the current culture's
		// group separator.
		UserInfo.Me.Gems += 1000;

		WindowManager.QueuePopupOK("You now have " + UserInfo.Me.Gems.ToString("#,0") + " gems!", "Success");
		UI_HUD.instance.UpdateCurrencyCount();
	}

	public void BtnClicked_GiveSapphires()
	{
		UserInfo.Me.Sapphires += 1000;
		WindowManager.QueuePopupOK("You now have " + UserInfo.Me.Sapphires.ToString("#,0") + " sapphires!", "Success");
		UI_HUD.instance.UpdateCurrencyCount();
	}

	public void BtnClicked_Log()
	{
	}

	public void BtnClicked_Debug()
	{
		SharedUtils.SetActiveUI(debugInfo, !debugInfo.activeSelf);
	}

	/// <summary>
	/// Same toggle as BtnClicked_Fabrika, but static, so it can be called without an instance.
	/// </summary>
	public static void openFabrika()
	{
		SharedUtils.SetActiveUI(fabrikaLogin, !fabrikaLogin.activeSelf);
	}

	public void BtnClicked_Fabrika()
	{
		SharedUtils.SetActiveUI(fabrikaLogin, !fabrikaLogin.activeSelf);
	}

	public void BtnClicked_SoundMixer()
	{
		SharedUtils.SetActiveUI(soundMixer, !soundMixer.activeSelf);
	}

	public void BtnClicked_ShowDebugOptions()
	{
		SharedUtils.SetActiveUI(debugOptionsMenu, true);

		UIUtils.PlayTweenGroup(this.gameObject, 5, true, true);

	}
	/// <summary>
	/// Plays tween group 6 but leaves the menu active; BtnClicked_HideDebugOptions is what
	/// deactivates it.
	/// </summary>
	public void BtnClicked_StartHideDebugOptions()
	{
		UIUtils.PlayTweenGroup(this.gameObject, 6, true, true);
	}

	public void BtnClicked_HideDebugOptions()
	{
		SharedUtils.SetActiveUI(debugOptionsMenu, false);
	}

	public void BtnClicked_Camera()
	{
		SharedUtils.SetActiveUI(groupCamera, !groupCamera.activeSelf);
	}

	public void BtnClicked_Scale()
	{
		SharedUtils.SetActiveUI(groupScale, !groupScale.activeSelf);
	}

	public void BtnClicked_ClearServerData()
	{
		UserVarHandler.Debug_ResetUserVarsAndAchievements();
	}

	/// <summary>
	/// levelList is a struct field, so setting levelList.isOpen changes the stored value in place.
	/// Copying it into a local first would change only the copy.
	/// </summary>
	[System.Serializable]
	public struct LevelList
	{
		public GameObject groupOpen;
		public bool isOpen;
		public UIScrollView scrollView;
		public UIGrid grid;
		public UI_Btn_Dbg_LevelItem buttonPrefab;

		public List<UI_Btn_Dbg_LevelItem> _spawnedButtons;

	}
	public LevelList levelList;

	public void BtnClicked_LevelListOpen()
	{
		levelList.isOpen = true;
	}
	public void BtnClicked_LevellistClose()
	{
		levelList.isOpen = false;
	}

	public void BtnCLicked_HUDOFF()
	{
		UI_HUD.instance.DebugHideUI();
	}
}
