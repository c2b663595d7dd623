/*
 * Registers itself as the game manager's uiController in MStart and plays tweenFade in the
 * direction it is given.
 */
using UnityEngine;

public class FingerDodgeUIController : MiniGameObject
{
	FingerDodgeGameManager gameManager;

	public UITweener tweenFade;

	public override void MStart ()
	{
		base.MStart();

		gameManager = (FingerDodgeGameManager)MiniGameBase.instance;
		gameManager.uiController = this;
	}

	public void FadeFromBlack(bool inValue)
	{
		tweenFade.Play(inValue);
	}
}
