/*
 * Shows a button whose radial loader fills over 1.5 seconds after Open, then loads the level given
 * by levelID and closes itself.
 */
using UnityEngine;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_ButtonLoadLevel : ManagedBehaviour 
{
	[HideInInspector]
	public string levelID;

	EventDelegate _tweenEvent;
	UITweener _buttonTween;

	public GameObject button;

	public UISprite spriteLoader;
	/// <summary>
	/// A value of -1 means idle. Open sets it to 0 and MUpdate advances it.
	/// </summary>
	private float levelLoadTimer = -1f;
	private float levelLoadTime = 1.5f;

	public override void MAwake ()
	{
		base.MAwake ();

		_buttonTween = button.GetComponent<UITweener>();
		_tweenEvent = new EventDelegate(this, "DisableButton");
	}

	public override void MUpdate ()
	{
		base.MUpdate ();

		if (spriteLoader != null)
		{
			// Fill is elapsed time over total time, so 0.75 s gives 0.5. The load fires once the
			// timer reaches 1.5 s.
			float currentFillAmount = levelLoadTimer/levelLoadTime;
			spriteLoader.fillAmount = currentFillAmount;

			if (levelLoadTimer >= 0f && levelLoadTimer <= levelLoadTime)
			{
				levelLoadTimer += Time.deltaTime;

				if (levelLoadTimer >= levelLoadTime)
				{
					OnClick();
					Close();
				}
			}
		}
	}

	public void OnClick()
	{
		SYBEVAN.instance.StartCoroutine(Core.instance.levelManager.LoadLevel(levelID));
	}

	public void Open()
	{
		// Clears onFinished so the open tween does not disable the button. Close adds
		// DisableButton back.
		_buttonTween.onFinished.RemoveRange(0, _buttonTween.onFinished.Count);
		UIUtils.PlayTweenGroup(gameObject, 1, true, true);
		levelLoadTimer = 0f;
	}

	public void Close()
	{
		_buttonTween.onFinished.Add(_tweenEvent);
		UIUtils.PlayTweenGroup(gameObject, 2, true, true);
		levelLoadTimer = -1f;
	}

	void DisableButton()
	{
		SharedUtils.SetActiveUI(gameObject, false);
	}
}
