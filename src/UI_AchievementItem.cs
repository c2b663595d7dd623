/*
 * Shows one achievement entry in a notification. Setup fills the label, works out the bar's start
 * and end fractions, and plays the entry's intro tween group. The bar is not tweened directly:
 * StartProgressionBarAnim tweens the alpha of widgetProgressBar from the start fraction to the end
 * fraction, and MUpdate copies that alpha into the bar while _barAnimating is set.
 * OnProgressBarComplete snaps the bar to the end value, marks the entry completed if the
 * achievement's status is COMPLETED, and stops the copying.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_AchievementItem : ManagedBehaviour
{
	public UILabel label;

	//My Variables
	Achievement _achievement;

	//Progression Bar Stuff
	[Header("ProgressBar")]
	float _progressBarTime = 2f; //seconds
	public UIProgressBar progressBar;
	public UIWidget widgetProgressBar; //Used to help with Animating of Progression Bar easily
	public TweenAlpha tweenProgressBar; //Used to help with Animating of Progression Bar easily
	float _barStartValue;
	float _barEndValue;
	bool _barAnimating = false;

	public GameObject groupCompleted;

	public void Setup(Achievement inAchievement)
	{
		label.text = inAchievement.text;

		_achievement = inAchievement;

		// Both counts are cast to float before dividing. For example, prevProgress 3, progress 5
		// and progressTarget 10 give 0.3 and 0.5. A target of zero gives infinity or NaN.
		_barStartValue = (float)inAchievement.prevProgress / (float)inAchievement.progressTarget;
		_barEndValue = (float)inAchievement.progress / (float)inAchievement.progressTarget;
		progressBar.value = _barStartValue;

		Dbg.LogError(("Achievement Name = " + inAchievement.text));
		Dbg.LogError(("Achievement start value = " + _barStartValue));
		Dbg.LogError(("Achievement end value = " + _barEndValue));
		StartNotification();
	}

	public void BtnClicked_OpenAchievementWindow()
	{

	}

	public override void MUpdate()
	{
		base.MUpdate();

		//ProgressBox Stuff
		if (_barAnimating)
		{
			// The widget's alpha carries the tweened value, so the bar follows the TweenAlpha
			// curve.
			progressBar.value = widgetProgressBar.alpha;
		}
	}

	void StartNotification()
	{
		UIUtils.PlayTweenGroup(gameObject,
						10, true, true,
						-1, false, -1, -1);
	}

	public void StartProgressionBarAnim()
	{
		_barAnimating = true;

		tweenProgressBar.duration = _progressBarTime;
		tweenProgressBar.from = _barStartValue;
		tweenProgressBar.to = _barEndValue;
		// The tween is reset before Play so that a repeated call starts again from _barStartValue.
		tweenProgressBar.ResetToBeginning();
		tweenProgressBar.Play(true);
	}

	public void OnProgressBarComplete()
	{
		progressBar.value = _barEndValue;

		if (_achievement.status == Achievement.EStatus.COMPLETED)
		{
			MarkCompleted();
		}

		_barAnimating = false;
	}

	public void MarkCompleted()
	{
		SharedUtils.SetActiveUI(groupCompleted, true);
		UI_Popup_Achievement_Notification achievementWindow = (UI_Popup_Achievement_Notification)WindowManager.GetWindow("UI_Popup_Achievement_Notification");
		// The notification window's timer is extended by two seconds when the entry shows as
		// completed.
		achievementWindow.AddToTimer(2f);
	}

	public void TweenOut()
	{
		// Plays tween group 11, the exit counterpart of group 10 played by StartNotification.
		UIUtils.PlayTweenGroup(gameObject, 11, true, true, -1, false, -1, -1);
	}

	public void DestroyItem()
	{
		Destroy(this.gameObject);
	}
}
