/*
 * A list entry in the offline-mode window that stands for either a fact or a mini-game. Setup
 * casts the def according to the menu type, shows its localized name with the window's shared
 * placeholder texture for that type, and names its GameObject after the label. A click on a fact
 * opens the facts window and hands it the def once it exists. A click on a game closes the offline
 * window and teleports to the mini-game's level.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_OfflineModeItem : ManagedBehaviour {
	private UI_Window_OfflineMode.OfflineModeMenu _type;
	
	public UITexture texture;
	public UILabel label;
	private BaseDef _def;
	
	public GameObject groupNotDownloaded;

    public void Setup(BaseDef inDef, UI_Window_OfflineMode.OfflineModeMenu inType) {
		_type = inType;
		_def = inDef;
		
		switch (_type)
		{
		case UI_Window_OfflineMode.OfflineModeMenu.Facts:
			// The cast uses as, so the def must match the menu type; otherwise fDef or mDef is
			// null.
			FactsDef fDef = _def as FactsDef;
			label.text = LocalizationChartData.GetString(fDef.localizedNameID);
			texture.mainTexture = UI_Window_OfflineMode.instance.textureFact;
			break;
		case UI_Window_OfflineMode.OfflineModeMenu.Games:
			MiniGameDef mDef = _def as MiniGameDef;
			label.text = LocalizationChartData.GetString(mDef.localizedNameID);
			texture.mainTexture = UI_Window_OfflineMode.instance.textureMiniGame;
			break;
		}
		
		gameObject.name = label.text;
	}
	
	public void BtnClicked()
	{
		switch (_type)
		{
		case UI_Window_OfflineMode.OfflineModeMenu.Facts:
			FactsDef fDef = _def as FactsDef;
			SYBEVAN.instance.StartCoroutine(SetupFacts(fDef));
			break;
		case UI_Window_OfflineMode.OfflineModeMenu.Games:
			WindowManager.CloseWindow("UI_Window_OfflineMode");

			MiniGameDef mDef = _def as MiniGameDef;
			LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(mDef.levelRef);
			SingletonManagerBase<LevelManager>.instance.TeleportToLevel(levelDef.defID, false, true);
			break;
		default:break;
		}
	}
	
	private IEnumerator SetupFacts(FactsDef inDef)
	{	
		WindowManager.OpenWindow("UI_Window_Facts");
		
		// OpenWindow may not create the instance in the same frame, so this waits one frame at a
		// time until it appears.
		while(UI_Window_Facts.instance == null)
			yield return null;
		
		UI_Window_Facts.instance.Setup(inDef.defID, transform);
	}
}
