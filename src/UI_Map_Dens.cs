/*
 * Fills a scrolling grid with one map button per den-type level each time the window is enabled,
 * and destroys those buttons when it is disabled. On enable, each LevelDef in the level chart
 * whose levelType is DEN gets a button cloned from mapItemPrefab, parented under gridSelectDen and
 * set up with that def. Any UITweener on a button is collected so the button can pop in from zero
 * scale with a random delay and duration. A separate click handler teleports the player to one
 * named level and tweens the HUD back in.
 */
using UnityEngine;

using System.Collections.Generic;

using FENSANOR.NGUI;

public class UI_Map_Dens : UIWindow
{
	public UIWindow                     window;

	public UIGrid						gridSelectDen;
	public UIScrollView 				scrollViewSelectDen;
	public UI_Btn_MapItem				mapItemPrefab;

	private List<UITweener> 			_buttonOpenTweens                             = new List<UITweener>();

	public override void MOnEnable()
	{
		base.MOnEnable();
		for(int cnt = 0; cnt < ChartDataObject<LevelDef, LevelChartData>.instance.defList.Count; cnt++)
		{
			LevelDef currentLevelDef = ChartDataObject<LevelDef, LevelChartData>.instance.defList[cnt];

			if(currentLevelDef.levelType == ELevelType.DEN)
			{
				UI_Btn_MapItem btn = SharedUtils.Instance(mapItemPrefab) as UI_Btn_MapItem;
				
				btn.transform.parent = gridSelectDen.transform;
				btn.transform.localScale = SharedUtils.One;
				
				btn.Setup(currentLevelDef);

				UITweener uiTweener = btn.gameObject.GetComponent<UITweener>();

				// Add this tween button to our List if we have one
				if(uiTweener != null)
				{
					_buttonOpenTweens.Add(uiTweener);
				}
			
			}
		}
			
        // Asks the grid to lay out the new children on its next update rather than at once.
        gridSelectDen.repositionNow = true;
		
		for(int cnt=0; cnt < _buttonOpenTweens.Count; cnt++)
		{
			if(_buttonOpenTweens[cnt] != null)
			{
				// Zero scale hides each button until its tween plays. If Randomize returns 0.2 for
				// the delay and 0.4 for the duration, the button grows in between 0.2 and 0.6
				// seconds after enable.
				_buttonOpenTweens[cnt].gameObject.transform.localScale = SharedUtils.Zero;
				
				// Randomize tween parameters so that items don't all appear at the same time
				float animationStartTime = SharedUtils.Randomize(0.0f, 0.3f);
				float animationDuration = SharedUtils.Randomize(0.3f, 0.5f);
				
				_buttonOpenTweens[cnt].delay = animationStartTime;
				_buttonOpenTweens[cnt].duration = animationDuration;
				
				// Rewinding before Play makes the tween run again from its start on every enable
				// instead of staying at its end state.
				_buttonOpenTweens[cnt].ResetToBeginning();
				_buttonOpenTweens[cnt].Play(true);
			}
		}
        
	}
	
	public override void MOnDisable()
    {
        base.MOnDisable();
        
        // GameObject.Destroy takes effect at the end of the frame, so childCount stays fixed
        // during this loop and each child is visited once.
        for(int cnt=0; cnt < gridSelectDen.transform.childCount; cnt++)
        {
            Transform currentItem = gridSelectDen.transform.GetChild(cnt);
            
            // Destroy the map items that we have instantiated
            GameObject.Destroy(currentItem.gameObject);
        }
    }


	public void BtnClicked_GotoDenStore()
	{
		LevelDef denStoreDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefName("Coral_Canyons/World", true);
		SingletonManagerBase<LevelManager>.instance.TeleportToLevel(denStoreDef.defID);
		
		UI_HUD.instance.TweenIn();
	}
	
	
	private void OnDenChanged(IMessage inMsg)
	{
	}
}
