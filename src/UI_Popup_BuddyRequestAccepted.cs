/*
 * Plays a timed celebration when a buddy request is accepted, then closes itself. MStart records
 * the two background particle emission rates so Reset can restore them on each open. OnOpen resets
 * the animation state and starts PlayAnimation on SYBEVAN. PlayAnimation plays a sound and tweens
 * objects in; after 0.3 seconds it turns on the burst and stops background emission. It tweens out
 * 2 seconds later and closes 0.5 seconds after that.
 */
using UnityEngine;
using FENSANOR.NGUI;

using System.Collections;
using System.Collections.Generic;

public class UI_Popup_BuddyRequestAccepted : UIPopup 
{
	[System.Serializable]
	public struct AnimStuff
	{
		public GameObject groupBurstFX;			// For the "happy burst" and some background sparks
		public GameObject groupAll;				// All of the animation needs to fade in (so wrap it all up in one group)
		public GameObject groupBackground;			// Background Flying Pets

		public GameObject groupIcon;				// Buddy Icon Frame
		public UISprite spriteBuddyIcon;

		public bool isClosing;

		public ParticleSystem FX_bg1;
		public ParticleSystem FX_bg2;
	}

	public AnimStuff anim;
	private RuntimeAudioObject _currentSound;
	private IEnumerator _currentCoroutine;

	/// <summary>
	/// These are captured in MStart; TurnOffBGParticles zeroes the live rates, so these fields are
	/// the only record of the originals.
	/// </summary>
	private float _fx_bgStartRate1;
	private float _fx_bgStartRate2;


	public override void MStart()
	{
		base.MStart();
		_fx_bgStartRate1 = anim.FX_bg1.emissionRate;
		_fx_bgStartRate2 = anim.FX_bg2.emissionRate;
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		Reset();

		// Because this runs on SYBEVAN, the timeline keeps its own schedule after the skip button
		// closes the popup.
		SYBEVAN.instance.StartCoroutine(PlayAnimation());
	}
	
	public IEnumerator PlayAnimation()
	{
		// Stops any sound left from an earlier open before starting the new one.
		StopCurrentSound();
		_currentSound = SingletonManagerBase<AudioManager>.instance.PlaySound("18279");

		AnimateObjectsIn();

		yield return new WaitForSeconds(.3f);

		EnableFXBurst();

		TurnOffBGParticles();

		yield return new WaitForSeconds(2.0f);

		AnimateObjectsOut();

		yield return new WaitForSeconds(.5f);

		Close();

	}

	private void AnimateObjectsIn()
	{
		UIUtils.PlayTweenGroup(this.gameObject, 20, true, true);
	}

	private void EnableFXBurst()
	{
		SharedUtils.SetActiveUI(anim.groupBurstFX, true);
	}

	private void AnimateObjectsOut()
	{
		UIUtils.PlayTweenGroup(this.gameObject, 21, true, true);
	}

	private void TurnOffBGParticles()
	{
		anim.FX_bg1.emissionRate = 0f;
		anim.FX_bg2.emissionRate = 0f;
	}

	private void Reset()
	{
		// Undoes what TurnOffBGParticles, EnableFXBurst and the tweens leave behind, so each
		// opening starts from the same look.
		anim.FX_bg1.emissionRate = _fx_bgStartRate1;
		anim.FX_bg2.emissionRate = _fx_bgStartRate2;

		SharedUtils.SetActiveUI(anim.groupBurstFX, false);

		// Reset group all
		anim.groupAll.transform.localScale = SharedUtils.One;
		anim.groupAll.transform.localRotation = SharedUtils.Identity;

		// Reset group background
		anim.groupBackground.transform.localScale = SharedUtils.One;

		anim.spriteBuddyIcon.transform.localScale = SharedUtils.One;

		anim.isClosing = false;
	}

	public void BtnClicked_SkipToEnd()
	{
		// isClosing makes repeated skip clicks call Close once; Reset clears it on the next open.
		if(anim.isClosing != true)
		{
			anim.isClosing = true;

			// Start fading out animations
			Close();
		}
	}

	private void StopCurrentSound()
	{
		if (_currentSound)
		{
			_currentSound.Stop();
			_currentSound = null;
		}
	}
}
