using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_MapItem : ManagedBehaviour {
	public UITexture buttonTexture;
	public UILabel labelDenName;
	public GameObject groupLoading;

    public UITweener tween;
	private LevelDef _levelDef;

    public void Setup(LevelDef inDef) {
		_levelDef = inDef;
		
        string localizedName = LocalizationChartData.GetString(_levelDef.localizedNameID);
        labelDenName.text = localizedName;
        gameObject.name = localizedName;

		SYBEVAN.instance.StartCoroutine(GetImage());

		// Each map button starts its tween after a random 0 to 0.2 second delay, so a grid of
		// buttons does not animate in lockstep.
		float delay = UnityEngine.Random.Range(0.0f, 0.2f);
		tween.delay = delay;
	}

	public void Loading(bool inLoading) {
	}


	private IEnumerator GetImage()
	{
		Loading(true);
		string path = _levelDef.tempImageBundleID;
		Texture2D icon = null;
		
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(path, loadedAsset => icon = loadedAsset));
		// The bundle load runs on SYBEVAN's coroutine host, so the icon is applied only once loading
		// has finished; a null result leaves the button without a texture.
		buttonTexture.mainTexture = icon;
		Loading(false);
	}


	public void BtnClicked()
	{
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel(_levelDef.defID, false, true);
		
		WindowManager.CloseWindow("UI_Window_Map");
	}
}
