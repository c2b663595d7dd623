using UnityEngine;
using System.Collections.Generic;

public static class UIUtils {

	/// <summary>
	/// Tween group numbers that scripts play by name (authored on the tweens' tweenGroup).
	/// </summary>
	public static class TweenGroupID
	{
		public const int Keyboard_Key_TapDown = 1;
		public const int Keyboard_Key_TapScale = 2;
		public const int Keyboard_Key_TapScaleSpecial = 3;
		public const int Coop_Lady_Bug_Fly_In = 1;
		public const int Coop_Lady_Bug_Fly_Out = 2;
	}

	public static class tweenDirections
	{
		public const int REVERSE = 3;
	}

	/// <summary>
	/// plays any tweens with a matching tween group number.  defaults to playing the tween from the start
	/// </summary>
	/// <param name="tween">Tween.</param>
	/// <param name="forward">If set to <c>true</c> forward.</param>
	/// <param name="startOver">If set to <c>true</c> start over.</param>
	public static void PlayTweenGroup(UITweener tween, bool forward = true, bool startOver = true, float delay = -1, bool logVerbose = false) 
	{
		PlayTweenGroup(tween.gameObject, tween.tweenGroup, forward, startOver, delay, logVerbose);
	}
	
	public static void PlayTweenGroup(this GameObject gameObject, int tweenGroup, bool forward = true, bool startOver = true, float delay = -1, bool logVerbose = false, float randMin=-1, float randMax=-1, bool bDiscardIfPlaying = false) 
	{
		var tweens = new List<UITweener>();
		// Searches inactive children too? No: only active ones are returned by this overload, so
		// tweens on inactive objects are left out.
		UITweener[] allTweens = gameObject.GetComponentsInChildren<UITweener>();	// this should really only be called once or twice and not every frame so allowing the allCalls instead of setting up a notification system
		foreach (UITweener tween in allTweens)
		{
			if (tween.tweenGroup == tweenGroup && !(bDiscardIfPlaying && tween.enabled))
			{
				tweens.Add(tween);
			}
		}

		if (tweens.Count == 0 && logVerbose)
			Dbg.LogWarning("Could not play tween group " + tweenGroup + " because no tweens were found");

		if (startOver)
		{
			// Starting over from factor 1 when reversing makes backward play run the full span
			// back to the start.
			float tweenFactor = 0f;
			if (!forward)
				tweenFactor = 1f;
			for (int i=0; i < tweens.Count; i++)
			{
				UITweener t = tweens[i];
				// A negative delay means keep each tween's own delay.
				if (delay >= 0f)
					t.delay = delay;
				t.tweenFactor = tweenFactor;
				t.Play(forward);
			}
		}
		else
		{
			// Without startOver tweens continue from their current factor.
			for (int i=0; i < tweens.Count; i++)
			{
				UITweener t = tweens[i];
				t.Play(forward);
				// Both bounds must be set for a random duration; it is applied after Play, so it
				// only affects timing from then on.
				if (randMin != -1 && randMax != -1)
				{
					t.duration = Random.Range(randMin, randMax);
				}

			}
		}
	}

	/// <summary>
	/// Disabling stops the tweens where they are unless resetToFrom rewinds them first.
	/// </summary>
	public static void StopTweenGroup(GameObject gameObject, int tweenGroup, bool resetToFrom = false) 
	{
		var tweens = new List<UITweener>();
		UITweener[] allTweens = gameObject.GetComponentsInChildren<UITweener>();	// this should really only be called once or twice and not every frame so allowing the allCalls instead of setting up a notification system
		foreach (UITweener tween in allTweens)
		{
			if (tween.tweenGroup == tweenGroup)
			{
				tweens.Add(tween);
			}
		}
		for (int i=0; i < tweens.Count; i++)
		{
			UITweener t = tweens[i];
			if (resetToFrom)
				t.ResetToBeginning();
			t.enabled = false;
		}
	}
}
