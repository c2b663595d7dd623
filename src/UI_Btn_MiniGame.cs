/*
 * Shows one mini-game entry, loads its splash icon, and on click either starts the game or begins
 * hosting a player-versus-player match. Setup stores the def and the mode and starts SetupIcon.
 * For any language other than English, it also shows the localized name label and moves the
 * texture up. While the icon loads, Loading shows the loading group and disables the button.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_MiniGame : ManagedBehaviour {
    private MiniGameDef _miniGameDef;
    public UITexture texture;
    public UILabel label;
    public GameObject groupLoading;
    public UIButton button;

    private bool _isPVP;

    public void Setup(MiniGameDef inMiniGameDef, bool isPVP) {
        _miniGameDef = inMiniGameDef;
        _isPVP = isPVP;

        // This wrapper coroutine runs on this component, while the bundle load it waits on runs on
        // SYBEVAN's coroutine host.
        StartCoroutine(SetupIcon());
		
        string lang = LocalizationChartData.GetCurrentLanguageAbbreviation();
        lang = lang.ToLower();
		if (lang != "en")
			{
			SharedUtils.SetActiveUI(label.gameObject, true);
			label.text = LocalizationChartData.GetString(_miniGameDef.localizedNameID);
			
			texture.transform.localPosition = new Vector3(0, 25, 0);
			}
		}
		

		


    private IEnumerator SetupIcon() {
        Loading(true);
        LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(_miniGameDef.levelRef);
        // The path is built from the level's defName: a level named "Forest" gives
        // "Levels/Forest/_IconSplash".
        string path = "Levels/" + levelDef.defName + "/_IconSplash";
        Texture asset = null;

        yield return
            SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(path,
                loadedAsset => {
                    asset = loadedAsset;
                }));

        texture.mainTexture = asset;
        Loading(false);
    }

    public override void MOnDestroy() {
        base.MOnDestroy();
        // Drops the texture reference when the button is destroyed.
        texture.mainTexture = null;
    }

    /// <summary>
    /// In PVP mode the games window closes even when no local avatar exists, in which case no host
    /// request is made.
    /// </summary>
    public void BtnClicked_PlayGame() {
        if (!_isPVP) {
            SharedUtils.LoadMiniGame(_miniGameDef);
        }
        else {
            if ((bool)Avatar_Local.instance) {
                Avatar_Local.instance.ShowHostPVP(_miniGameDef);
            }
            WindowManager.CloseWindow("UI_Window_Games");
        }
    }

    /// <summary>
    /// The button cannot be clicked while the loading group is shown.
    /// </summary>
    private void Loading(bool inValue) {
        SharedUtils.SetActiveUI(groupLoading, inValue);
        button.isEnabled = !inValue;
    }
}
