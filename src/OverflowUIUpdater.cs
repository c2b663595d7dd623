/*
 * Keeps a UILabel on the same object showing either the gems earned this level or the current
 * level, as picked by updateType in the inspector. Start caches the game manager and label, and
 * Update rewrites the text every frame from the game's values.
 */
using UnityEngine;

public class OverflowUIUpdater : MonoBehaviour
{
	public enum UpdateUI
	{
		GemCount,
		Level
	}

	public UpdateUI updateType;

	private OverflowGameManager _game;
	private UILabel _label;
	//==================================================================================================================
	//==================================================================================================================
	private void Start()
	{
		_game = (OverflowGameManager)MiniGameBase.instance;
		_label = GetComponent<UILabel>();
	}
	//==================================================================================================================
	//==================================================================================================================
	private void Update()
	{
		// If either cached reference is missing, such as no UILabel on the object, the label is
		// simply left unchanged.
		if (_game && _label)
		{
			switch (updateType)
			{
				case UpdateUI.GemCount:
					_label.text = _game.levelGemsEarned.ToString();
					break;

				case UpdateUI.Level:
					_label.text = _game.currentLevel.ToString();
					break;
			}
		}
	}
	//==================================================================================================================
}
