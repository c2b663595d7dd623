/*
 * Acts as the button that opens the splash window for one mini-game. Setup stores a
 * MiniGameSplash. A click turns on the HUD loading wheel and starts a coroutine on SYBEVAN that
 * disables the button and resolves the mini-game and level defs. It then loads the level's
 * _IconSplash texture from a bundle, opens UI_Window_MiniGameSplash, and hands it the texture and
 * def once its static instance exists. Setup must be called before a click, because the coroutine
 * reads _miniGameSplash.miniGameID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_MiniGame : UI_InteractiveButton 
{
	private MiniGameSplash _miniGameSplash;

	public void Setup(MiniGameSplash inMiniGameSplash)
	{
		_miniGameSplash = inMiniGameSplash;
	}

	public void BtnClicked_MiniGame()
	{

		Dbg.Log("BtnClicked_MiniGame");

		// Turn on loading wheel
		if(UI_HUD.instance != null)
		{
			UI_HUD.instance.Loading(true);
		}

		// Open MiniGameSplash Window
		SYBEVAN.instance.StartCoroutine(OpenUIWindowMiniGameSplash());
	}
	
	
	private IEnumerator OpenUIWindowMiniGameSplash()
	{
		// Disable the button until the splash asset has loaded
		UIButton _button = this.gameObject.GetComponentInChildren<UIButton>();
		if(_button)	_button.isEnabled = false;
		
		
		UI_MiniGameSplash.MiniGameSplashInfo info = new UI_MiniGameSplash.MiniGameSplashInfo();
		MiniGameDef miniGameDef = ChartDataObject<MiniGameDef, MiniGameChartData>.GetDefWithDefID(_miniGameSplash.miniGameID);
		LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(miniGameDef.levelRef);

		string path = string.Format("Levels/{0}/_IconSplash", levelDef.defName);
		Texture asset = null;
		// The callback is the only thing that assigns asset, so if the loader never calls it, the
		// splash is set up with a null texture.
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath(path, (Texture loadedAsset) =>
		{
			asset = loadedAsset;
		}));

		info.splash = asset;
		info.miniGameDef = miniGameDef;

		// OpenSplash is started, not awaited, so the button is re-enabled below before the window
		// has finished opening.
		SYBEVAN.instance.StartCoroutine(OpenSplash(info));

		if(_button)	_button.isEnabled = true;
	}

	private IEnumerator OpenSplash(UI_MiniGameSplash.MiniGameSplashInfo inInfo)
	{
		yield return WindowManager.OpenWindow("UI_Window_MiniGameSplash", null);

		// Polls once per frame until UI_MiniGameSplash.MStart has assigned the static instance.
		while(UI_MiniGameSplash.instance == null)
		{
			Dbg.LogWarning("Waiting for UI_MiniGameSplash.instance");
			yield return null;
		}

		UI_MiniGameSplash.instance.Setup(inInfo, this.transform);	
	}
}
