/*
 * Shows newly earned achievements one at a time. Callers add achievements to a queue. MUpdate
 * spawns the front entry into the grid only when the grid has no children, then counts down
 * _displayTime and tweens that item out when the countdown expires. The next queued achievement
 * appears once the grid is empty again.
 */
using UnityEngine;
using FENSANOR.NGUI;

using System.Collections.Generic;

public class UI_Popup_Achievement_Notification : UIWindow
{
	public UIGrid                   grid;
	public UI_AchievementItem       achievementItem;
	
	private Achievement             _achievement;

	private float                   _displayTimer                 = 0.0f;
	private float                   _displayTime                  = 3.0f;

	// A List of the newly obtained Achievements that currently need to be displayed
	private List<UI_AchievementItem> _displayedAchievements       = new List<UI_AchievementItem>();
	private List<Achievement> _achievementDisplayQueue        = new List<Achievement>();


	public List<Achievement> AchievementDisplayQueue
	{
		get{            return _achievementDisplayQueue;            }
	}


	public override void MUpdate()
	{
		base.MUpdate ();

		// Checking the grid's childCount rather than the displayed list means an item still
		// tweening out blocks the next one until it leaves the grid.
		if(_achievementDisplayQueue.Count > 0  && grid.transform.childCount == 0)
		{
			SpawnNotification(_achievementDisplayQueue[0]);
			_achievementDisplayQueue.RemoveAt(0);
			_displayTimer = _displayTime;
		}

		if(_displayTimer > 0)
		{
		
			_displayTimer -= Time.deltaTime;
			
			if(_displayTimer <= 0)
			{
				// Index 0 is the item spawned when this countdown began, because a new item is
				// spawned only into an empty grid.
				_displayedAchievements[0].TweenOut();
				_displayedAchievements.RemoveAt(0);
			}
		}
	}

	public void AddToDisplayQueue(Achievement inAchievement)
	{
		_achievementDisplayQueue.Add(inAchievement);
	}

	private void SpawnNotification(Achievement inAchievement)
	{
		UI_AchievementItem notification = (UI_AchievementItem)GameObject.Instantiate(achievementItem);
		notification.transform.parent = grid.transform;
		notification.transform.localScale = SharedUtils.One;
		notification.transform.localPosition = SharedUtils.Zero;
		notification.transform.localRotation = Quaternion.identity;
		notification.name = inAchievement.text;

		notification.Setup(inAchievement);
		
		_displayedAchievements.Add(notification);
	}

	public void AddToTimer(float inTime)
	{
		// This replaces the display time rather than adding to it, and it affects only
		// notifications spawned afterwards; AddToTimer(5) makes each later notification stay 5
		// seconds instead of 3.
		_displayTime = inTime;

	}
}
