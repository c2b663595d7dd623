using UnityEngine;

/// <summary>
/// Sign post standing at the high-score distance of the phantom runner (distance counts along x from
/// where the post starts); reaching it shows its celebration once.
/// </summary>
public class HighScoreSignPost : MonoBehaviour
{
	public UILabel labelScore;
	public GameObject celebrateFX;

	Vector3 _origin;
	bool _hasOrigin;
	bool _reached;

	public void PlacePost(int inHighScore)
	{
		if (!_hasOrigin) { _origin = transform.position; _hasOrigin = true; }
		transform.position = _origin + Vector3.right * inHighScore;
		if (labelScore != null) labelScore.text = inHighScore.ToString();
		_reached = false;
		SharedUtils.SetActiveUI(celebrateFX, false);
	}

	public void OnHighScorePostReached()
	{
		if (_reached) return;
		_reached = true;
		SharedUtils.SetActiveUI(celebrateFX, true);
		Minigames.PhantomRunner.PhantomRunAudio.PlayCheckpointCheer();
	}
}
