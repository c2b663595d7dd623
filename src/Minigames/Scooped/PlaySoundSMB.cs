/*
 * Plays the how-to-play sound whenever this animator state's looping time wraps back to the start,
 * and stops that sound when disabled.
 */
using UnityEngine;

namespace Minigames.Scooped
{
	public class PlaySoundSMB : StateMachineBehaviour
	{
		float lastTime = 0;
		RuntimeAudioObject sfx = null;

		void OnDisable()
		{
			if(sfx)
			{
				sfx.Stop(false);
			}
		}

		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Starting above any wrapped time makes the first update count as a wrap, so the sound
			// also plays on entry.
			lastTime = 1.0f;
		}

		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			float curTime = Mathf.Repeat( stateInfo.normalizedTime, 1 );

			if(lastTime > curTime)
			{
				sfx = Minigames.Scooped.ScoopedAudio.PlayHowToPlay();
			}

			lastTime = curTime;
		}
	}
}
