/*
 * Shows one mini-game in a PVP list. Setup writes the game's localized name and starts loading the
 * level's _IconSplash texture. Until the icon arrives, the button stays disabled and a loading
 * group is shown. Clicking asks the local avatar, if one exists, to host that game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_PVPGameItem : ManagedBehaviour 
{
	public UILabel			labelGameName;
	public UITexture		textureGameIcon;
	public GameObject		groupLoading;
	public UIButton			button;

	MiniGameDef _def;

	public void Setup(MiniGameDef inDef)
	{
		_def = inDef;

		labelGameName.text = LocalizationChartData.GetString(_def.localizedNameID);

		// SYBEVAN runs the coroutine, so the load carries on even while this item is inactive.
		SYBEVAN.instance.StartCoroutine(SetTexture(inDef));
	}

	private IEnumerator SetTexture(MiniGameDef inDef)
	{
		Loading(true);

		LevelDef _levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(inDef.levelRef);
		if(_levelDef == null)
		{
			// With no level def, the coroutine exits while Loading(true) is still in effect, so
			// the item keeps its loading group and disabled button.
			yield break;
		}

		string path = string.Format("Levels/{0}/_IconSplash", _levelDef.defName);
		Texture _asset = null;
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath(path, (Texture loadedAsset) =>
        {
			_asset = loadedAsset;
        }));

		textureGameIcon.mainTexture = _asset;

		Loading(false);
	}

	public void BtnClicked_Game()
	{
		if(Avatar_Local.instance)
		{
			Avatar_Local.instance.ShowHostPVP(_def);
		}
	}

	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
		// The button is enabled exactly when the loading group is hidden.
		button.isEnabled = !inValue;
	}
}
