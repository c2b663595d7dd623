/*
 * Plays a timed envelope-sending animation for a popup that shows either a buddy request or a
 * gift. OnOpen first decides the type from the popup's message text. It then restores particles
 * and transforms through Reset and starts PlaySendAnimation on SYBEVAN. That sequence plays a
 * sound, steps through tween groups with fixed waits and then closes the popup. MStart caches the
 * trail emission rates that TurnOffTrailParticles sets to zero and Reset restores, and
 * anim.isClosing keeps the skip button from closing the window more than once per open.
 */
using System.Collections;
using UnityEngine;
using FENSANOR.NGUI;

public class UI_Popup_SendAnim : UIPopup
{
	[System.Serializable]
	public struct AnimStuff
	{
		public GameObject groupOpenEnvelope;
		public GameObject gropuCloseEnvelope;
		public GameObject groupBackground;
		public GameObject resetEnvelope;
		public GameObject groupMessage;
		public GameObject resetEnvelopeAnticipation;
		public ParticleSystem trailFX1;
		public ParticleSystem trailFX2;
		public bool isClosing;
	}
	
	[System.Serializable]
	public struct IconTextures
	{
		public Texture2D BuddyRequest;
		public Texture2D Gift;
	}
	
	public enum EType
	{
		BuddyRequest,
		Gift
	}

	/// <summary>
	/// Apart from its serialized value, only SetType assigns this, and only to BuddyRequest; the
	/// type decides which sound plays and whether SetIcon swaps the texture.
	/// </summary>
	public EType type = EType.BuddyRequest;
	public UITexture textureIcon;
	/// <summary>
	/// Seconds waited after the background tween before closing, used by both PlaySendAnimation and
	/// SkipToEnd.
	/// </summary>
	public float closeTime;
	public IconTextures textures;
	public AnimStuff anim;
	
	/// <summary>
	/// Handle to the clip this popup started, so StopCurrentSound can cut it off before another
	/// clip plays.
	/// </summary>
	private RuntimeAudioObject _currentSound;
	
	//particle varibles
	private float _fx_trailRate1 = 20.0f;
	private float _fx_trailRate2 = 20.0f;
	
	public override void MStart()
	{
		base.MStart();
		// The rates are cached because TurnOffTrailParticles sets both to 0, and Reset needs the
		// originals for the next open.
		_fx_trailRate1 = anim.trailFX1.emissionRate;
		_fx_trailRate2 = anim.trailFX2.emissionRate;
	}
	
	protected override void OnOpen()
	{
		base.OnOpen();
		// SetType runs before the sequence starts, so the sound choice and SetIcon see the final
		// type.
		SetType();
		Reset();
		// Started on SYBEVAN, so the sequence keeps running even if this popup closes early through
		// the skip button.
		SYBEVAN.instance.StartCoroutine(PlaySendAnimation());
	}

	protected override void OnClose()
	{
		base.OnClose();
	}
	
	#region Public Methods

	public void ToggleEnvelopeOpen(bool inValue)
	{
		if(inValue == true)
		{	
			SharedUtils.SetActiveUI(anim.groupOpenEnvelope, true);
			SharedUtils.SetActiveUI(anim.gropuCloseEnvelope, false);
		}
		else
		{
			SharedUtils.SetActiveUI(anim.groupOpenEnvelope, false);
			SharedUtils.SetActiveUI(anim.gropuCloseEnvelope, true);
		}
	}

	/// <summary>
	/// Total running time is 0.8 + 0.3 + 1.0 + 1.5 + closeTime seconds; with closeTime 0.5 the
	/// popup closes 4.1 s after it starts.
	/// </summary>
	public IEnumerator PlaySendAnimation()
	{	
		// Stops any clip left from an earlier run so that two clips do not overlap.
		StopCurrentSound();
		
		if(type == EType.BuddyRequest)
		{
			_currentSound = AudioManager.instance.PlaySound("18278", default(Vector3), null, 0f, true, null, null, true);
		}
		else
		{
			_currentSound = AudioManager.instance.PlaySound("18263", default(Vector3), null, 0f, true, null, null, true);
			
		}
		AnimateObjectsIn();
		
		yield return new WaitForSeconds(0.8f);
	
		PlayEnvelopeAniticpation();
		
		yield return new WaitForSeconds(0.3f);
		
		CloseEnvelope();
		
		yield return new WaitForSeconds(1.0f);
		
		AnimateEnvelopeOut();
		
		yield return new WaitForSeconds(1.5f);
		
		AnimateBGOut();
		
		yield return new WaitForSeconds(closeTime);
		
		Close();
	}

	/// <summary>
	/// Shows the background group at full scale with its own sound, then closes after 0.5 s plus
	/// closeTime.
	/// </summary>
	public IEnumerator SkipToEnd()
	{
		StopCurrentSound();
		
		_currentSound = AudioManager.instance.PlaySound("18268", default(Vector3), null, 0f, true, null, null, true);
		
		SharedUtils.SetActiveUI(anim.resetEnvelope.gameObject, false);
		
		ToggleMessageLabel(true);
		
		anim.groupBackground.transform.localScale = SharedUtils.One;
		
		yield return new WaitForSeconds(0.5f);
		
		AnimateBGOut();
		
		yield return new WaitForSeconds(closeTime);

		CloseThisWindow();
	}

	#endregion
	
	private void StopCurrentSound()
	{
		// Only a held handle is stopped, and clearing it makes repeated calls harmless.
		if (_currentSound)
		{
			_currentSound.Stop(false);
			_currentSound = null;
		}
	}
	
	#region Animations
	private void AnimateObjectsIn()
	{
		ToggleEnvelopeOpen(true);	
		ToggleMessageLabel(false);
		SetIcon();

		// Each animation step plays one tween group on this popup's object, and the group ids rise
		// in step with the sequence.
		UIUtils.PlayTweenGroup(gameObject, 20, true, true, -1f, false, -1f, -1f);
	}
	
	private void PlayEnvelopeAniticpation()
	{
		UIUtils.PlayTweenGroup(gameObject, 21, true, true, -1f, false, -1f, -1f);
	}
	
	private void CloseEnvelope()
	{
		ToggleEnvelopeOpen(false);
		
		UIUtils.PlayTweenGroup(gameObject, 22, true, true, -1f, false, -1f, -1f);
	}
	
	private void AnimateEnvelopeOut()
	{
		ToggleMessageLabel(true);
		TurnOffTrailParticles();
		
		UIUtils.PlayTweenGroup(gameObject, 23, true, true, -1f, false, -1f, -1f);
	}
	
	private void AnimateBGOut()
	{
		UIUtils.PlayTweenGroup(gameObject, 24, true, true, -1f, false, -1f, -1f);
	}
	
	private void CloseThisWindow()
	{
		WindowManager.CloseWindow("UI_Popup_SendAnim", true);
	}

	#endregion
	
	/// <summary>
	/// Toggles anim.groupBackground, so the message appears and disappears together with that
	/// group.
	/// </summary>
	private void ToggleMessageLabel(bool InValue)
	{
		SharedUtils.SetActiveUI(anim.groupBackground, InValue);
	}
	
	private void SetIcon()
	{
		// Only the buddy texture is assigned here; otherwise the texture set in the scene stays,
		// and MakePixelPerfect sizes the widget to whichever texture it holds.
		if(type == EType.BuddyRequest)
		{		
			textureIcon.mainTexture = textures.BuddyRequest;
		}
		
		textureIcon.MakePixelPerfect();
	}
	
	private void SetType()
	{
		// The type is picked by comparing the message with localization entry "2531"; any other
		// text hides the icon but leaves the type unchanged.
		if(_message.text == LocalizationChartData.GetString("2531"))
		{
			type = EType.BuddyRequest;
		}
		else
		{
			SharedUtils.SetActiveUI(textureIcon.gameObject, false);	
		}
	}
	
	private void TurnOffTrailParticles()
	{
		// An emission rate of 0 stops new particles from being emitted, and Reset puts the cached
		// rates back on the next open.
		anim.trailFX1.emissionRate = 0;
		anim.trailFX2.emissionRate = 0;
	}
	
	private void Reset()
	{
		anim.trailFX1.emissionRate = _fx_trailRate1;
		anim.trailFX2.emissionRate = _fx_trailRate2;
		
		// The tweens leave these transforms scaled or rotated, and resetting them lets the
		// sequence replay from a known state.
		anim.groupMessage.transform.localScale = SharedUtils.One;
		anim.groupBackground.transform.localScale = SharedUtils.One;
		anim.resetEnvelopeAnticipation.transform.localScale = SharedUtils.One;
		anim.resetEnvelope.transform.localRotation = Quaternion.identity;
		
		SharedUtils.SetActiveUI(anim.resetEnvelope.gameObject, true);
		
		// Clearing the flag re-enables the skip button for this open.
		anim.isClosing = false;
	}
	
	public void BtnClicked_SkipToEnd()
	{
		// Only the first tap closes the window; later taps do nothing until Reset clears the flag.
		if(!anim.isClosing)
		{
			anim.isClosing = true;
			CloseThisWindow();
		}
	}
}
