using System.Collections.Generic;

/// <summary>
/// Keeps the progress of each achievement (by defID) and updates it; created by Core.
/// </summary>
public class AchievementManager : SingletonManagerBase<AchievementManager>
{
	Dictionary<string, int> _progress = new Dictionary<string, int>();
	List<Achievement> _toShow = new List<Achievement>();

	public override System.Collections.IEnumerator Init()
	{
		yield break;
	}

	public int GetAchievementProgress(string inDefID)
	{
		int progress;
		return _progress.TryGetValue(inDefID, out progress) ? progress : 0;
	}

	public void SetAchievementProgress(string inDefID, int inProgress)
	{
		_progress[inDefID] = inProgress;
	}

	public Achievement UpdateAchievement(string inDefID, int inProgress)
	{
		// A new object each step: the queued notifications keep their own counts (the progress is kept in _progress).
		Achievement achievement = new Achievement(inDefID);
		achievement.UpdateAchievement(inProgress);
		Log("Achievement " + inDefID + ": " + achievement.status + " " + achievement.progress + "/" + achievement.progressTarget);
		_toShow.Add(achievement);
		WindowManager.OpenWindow(UIWindowId.AchievementNotication, ShowNotifications);
		return achievement;
	}

	void ShowNotifications(FENSANOR.NGUI.UIWindow inWindow)
	{
		UI_Popup_Achievement_Notification popup = inWindow as UI_Popup_Achievement_Notification;
		if (popup == null) return;
		for (int i = 0; i < _toShow.Count; i++) popup.AddToDisplayQueue(_toShow[i]);
		_toShow.Clear();
	}
}
