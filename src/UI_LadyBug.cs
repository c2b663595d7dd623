/*
 * Animates a tappable ladybug through Animator bools. Each managed update reads the base-layer
 * state and clears the Buzz and Blink bools once their states play, so they act as one-shot
 * triggers. Timers count down to a recurring blink and to the fly-out tween that follows a fly.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_LadyBug : ManagedBehaviour
{
    public Animator ladyBug;
    public AnimatorStateInfo currentBaseState;
	/// <summary>
	/// Full-path hashes compared against the Animator's current base-layer state.
	/// </summary>
	static int buzzState = Animator.StringToHash("Base Layer.Bzzz");
	static int idleState = Animator.StringToHash("Base Layer.SitIdle");
	static int flyState = Animator.StringToHash("Base Layer.FlyIdle_A");
	static int blinkState = Animator.StringToHash("Base Layer.SitIdle_Blink");
    public int tapCount;

	float flyTimer;
	float blinkTimer;
	float blinkTime;
	float flyDuration = 3.0f;

    public override void MStart()
    {
		base.MStart();
        tapCount = 0;

		// The integer overload gives a whole number from 3 to 7, and this is reused as the blink
		// interval for the component's lifetime.
		blinkTime = Random.Range(3,8);
		blinkTimer = blinkTime;
        
    }

    // Update is called once per frame
    public override void MUpdate()
    {
		base.MUpdate();
		LadyBugAnim();

		// A fly-out is scheduled only while flyTimer is positive, and it fires once when the timer
		// crosses zero.
		if(flyTimer > 0)
		{
			flyTimer -= Time.deltaTime;
			if(flyTimer <= 0)
			{
				FlyBack();
			}
		}

		if(blinkTimer > 0)
		{
			blinkTimer -= Time.deltaTime;

			if(blinkTimer <= 0)
			{
				Blink();
			}
		}
    }

    //Called onclick
    public void LadyBugTap()
    {
        // Taps count only while the bug sits idle: the first two buzz, and from the third on it
        // flies in and the 3-second fly-out timer starts. The count rises on every tap, idle or
        // not.
        if (currentBaseState.fullPathHash == idleState)
        {
            if (tapCount <= 1)
            {
                ladyBug.SetBool("Buzz", true);
            }
            else
            {
                ladyBug.SetBool("Fly", true);
				UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Coop_Lady_Bug_Fly_In);
				StartFlyTimer();
            }
        }

        tapCount++;
    }

    void LadyBugAnim()
    {
        currentBaseState = ladyBug.GetCurrentAnimatorStateInfo(0);

        if (currentBaseState.fullPathHash == buzzState && !ladyBug.IsInTransition(0))
        {
            ladyBug.SetBool("Buzz", false);
        }

		if (currentBaseState.fullPathHash == blinkState && !ladyBug.IsInTransition(0))
		{
			ladyBug.SetBool("Blink", false);
		}
    }

	void StartFlyTimer()
	{
		flyTimer = flyDuration;
	}

	void FlyBack()
	{
		UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Coop_Lady_Bug_Fly_Out);
	}

	public void Land()
	{
		ladyBug.SetBool("Fly", false);
		tapCount = 0;
		ladyBug.transform.localRotation = Quaternion.identity;
	}

	public void Blink()
	{
		// Blinking is skipped while buzzing or flying, but the timer is re-armed either way, so
		// blinks keep recurring.
		if (currentBaseState.fullPathHash != buzzState && currentBaseState.fullPathHash != flyState)
		{
			if(!ladyBug.IsInTransition(0))
			{
				ladyBug.SetBool("Blink", true);
			}
		}
		
		blinkTimer = blinkTime;
	}


}
