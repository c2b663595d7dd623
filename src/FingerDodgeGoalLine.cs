/*
 * Marks a distance line in the level. The game manager relabels the line and calls GoalComplete
 * when the goal is met, which plays the completion effect and sound.
 */
using System.Collections;
using UnityEngine;

public class FingerDodgeGoalLine : MiniGameObject
{

	public UILabel distanceGoalLabel;

	FingerDodgeGameManager gameManager;

	public GameObject goalCompleteFX;

	public GameObject lineObjectFX;

	public float fxDuration;

	[RootSelector("Goal Complete SFX", "AudioChartData", false, false)]
	public string completeSFX;

	public override void MStart()
	{
		base.MStart();
		// Fetched at start, so GoalComplete with a sound set needs MStart to have run first.
		gameManager = (FingerDodgeGameManager)FingerDodgeGameManager.instance;
	}

	public void SetText(string inText)
	{
		distanceGoalLabel.text = inText;
	}

	public void GoalComplete()
	{
		Dbg.Log("FINGERDODGE: Goal Complete: " + gameObject.name);
		// The effect, line swap and label reveal happen only when a completion effect is assigned;
		// lineObjectFX must then be set too.
		if (goalCompleteFX != null)
		{
			goalCompleteFX.SetActive(true);
			lineObjectFX.SetActive(false);
			StartCoroutine("TurnOffFX");
			distanceGoalLabel.gameObject.SetActive(true);
		}

		if (!string.IsNullOrEmpty(completeSFX))
		{
			gameManager.PlaySound(completeSFX);
		}
	}

	IEnumerator TurnOffFX()
	{
		// Only the completion effect is hidden; the line effect stays off.
		yield return new WaitForSeconds(fxDuration);
		goalCompleteFX.SetActive(false);
	}

}
