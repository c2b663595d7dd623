/*
 * Fills the map window's grid with one button per playable level on the first enable. On every
 * enable it replays their pop-in tweens with random timing. Static handlers teleport to two fixed
 * interior levels by def name.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_Map : ManagedBehaviour
{
	public UIWindow 									window;
	public UIGrid 										gridMapItems;
	public UIScrollView 								scrollViewMapItems;
	public UI_Btn_MapItem 							mapItemPrefab;
	List<UITweener>										_buttonOpenTweens			= new List<UITweener>();
	bool												_buttonsCreated				= false;

	public override void MOnEnable()
	{
		base.MOnEnable();

		if (!_buttonsCreated)
		for (int i = 0; i < ChartDataObject<LevelDef, LevelChartData>.instance.defList.Count; i++)
		{
			LevelDef levelDef 		= ChartDataObject<LevelDef, LevelChartData>.instance.defList[i];
			// Login, minigame and den levels get no map button.
			if (levelDef.levelType != ELevelType.MENU_LOGIN && levelDef.levelType != ELevelType.MINIGAME && levelDef.levelType != ELevelType.DEN)
			{
				UI_Btn_MapItem mapItem 		= SharedUtils.Instance(mapItemPrefab) as UI_Btn_MapItem;
				mapItem.transform.parent	= gridMapItems.transform;
				mapItem.transform.localScale= SharedUtils.One;
				mapItem.Setup(levelDef);
				UITweener tween 			= mapItem.gameObject.GetComponent<UITweener>();
				// Only buttons whose prefab has a UITweener take part in the opening animation.
				if (tween != null)
				{
					_buttonOpenTweens.Add(tween);
				}
			}
		}
		_buttonsCreated						= true;
		// Buttons are created on the first enable only and reused afterwards.
		gridMapItems.repositionNow 			= true;

		for (int i = 0; i < _buttonOpenTweens.Count; i++)
		{
			if (_buttonOpenTweens[i] != null)
			{
				// Each button starts at zero scale with a random delay of 0 to 0.3 s and a random
				// duration of 0.3 to 0.5 s, so the buttons pop in staggered rather than together.
				_buttonOpenTweens[i].gameObject.transform.localScale = SharedUtils.Zero;
				float delay						= SharedUtils.Randomize(0.0f, 0.3f);
				float duration					= SharedUtils.Randomize(0.3f, 0.5f);
				_buttonOpenTweens[i].delay 		= delay;
				_buttonOpenTweens[i].duration 	= duration;
				_buttonOpenTweens[i].ResetToBeginning();
			        
				_buttonOpenTweens[i].Play(true);    
			}
		}
	}

	public static void BtnClicked_JamaaStoreStatic()
	{
		// Looks the level up by def name and teleports with the two flags shown.
		LevelDef levelDef                 = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefName("Jamaa/Interior_Store");
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel(levelDef.defID, false, true);
	}

	public static void BtnClicked_JamMartInteriorStatic()
	{
		LevelDef levelDef                 = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefName("Jamaa/Interior_Jam_Mart");
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel(levelDef.defID, false, true);
	}
}
