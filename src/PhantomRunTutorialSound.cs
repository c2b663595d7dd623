using UnityEngine;
using Minigames.PhantomRunner;

/// <summary>
/// Each time this object is enabled, it restarts the swipe tween from its beginning and plays the
/// swipe sound, doing nothing when no tween is set.
/// </summary>
public class PhantomRunTutorialSound : MonoBehaviour {
	public UITweener tutorialSwipeTween;

	void OnEnable(){
		RestartTween();
	}

	public void RestartTween() {
		if (tutorialSwipeTween) {
			tutorialSwipeTween.ResetToBeginning();
			tutorialSwipeTween.PlayForward();
			PhantomRunAudio.PlayTutorialSwipe(transform);
		}
	}
}
