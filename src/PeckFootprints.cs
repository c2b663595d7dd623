/*
 * Animates a trail of footprint textures. On enable, each footprint gets colour and scale tweens
 * copied from the tweens on this object, started one after another, plus an alpha pulse. FadeSteps
 * later turns every pulse into a one-time fade to zero and hides the glimmer objects.
 */
using UnityEngine;
using System.Collections.Generic;

using FENSANOR.NGUI;


[ManagedBehaviourManager("WindowManager")]
public class PeckFootprints : ManagedBehaviour
{

	public GameObject glimmer;
	public GameObject glimmerBlocker;
	public UITexture[] footPrints;
	
	/// <summary>
	/// CreateSteps fills this list, and FadeSteps acts on every tween in it.
	/// </summary>
	private List<TweenAlpha> allAlphaTweens = new List<TweenAlpha>();
	
	private TweenColor masterColorTween;
	private TweenScale masterScaleTween;
	
	public float fadeDelay = 0.1f;
	
    public override void OnEnable () 
	{
		base.OnEnable ();
		if(!masterColorTween) masterColorTween = gameObject.GetComponent<TweenColor>();
		if(!masterScaleTween) masterScaleTween = gameObject.GetComponent<TweenScale>();
		
		CreateSteps();
	}
	
	void CreateSteps()
	{
		for(int i=0; i<footPrints.Length; i++)
		{
			// Staggers the starts. With fadeDelay 0.1, the fourth footprint (i = 3) begins at 0.3
			// s.
			float masterDelay = i * fadeDelay;
			
			TweenColor tc = footPrints[i].gameObject.GetComponent<TweenColor>();
			TweenScale ts = footPrints[i].gameObject.GetComponent<TweenScale>();
			
			if(tc == null) tc = footPrints[i].gameObject.AddComponent<TweenColor>();
			if(ts == null) ts = footPrints[i].gameObject.AddComponent<TweenScale>();
			
			tc.from = masterColorTween.from;
			tc.to = masterColorTween.to;
			tc.duration = masterColorTween.duration;
			tc.animationCurve = masterColorTween.animationCurve;
			tc.delay = masterDelay;
			
			// The start colour and scale are set at once, so a footprint waiting out its delay
			// doesn't show its end state.
			footPrints[i].color = tc.from;
			
			ts.from = masterScaleTween.from;
			ts.to = masterScaleTween.to;
			ts.duration = masterScaleTween.duration;
			ts.animationCurve = masterScaleTween.animationCurve;
			ts.delay = masterDelay;
			

			footPrints[i].transform.localScale = ts.from;
			
			ts.ResetToBeginning();
			ts.Play();
			tc.ResetToBeginning();
			tc.Play();
			
			//just fade
			TweenAlpha ta = footPrints[i].gameObject.GetComponent<TweenAlpha>();
			if(ta == null) ta = footPrints[i].gameObject.AddComponent<TweenAlpha>();
			
			ta.delay = masterDelay;
			// Alpha pulses between 0.5 and 1 every half second until FadeSteps changes it.
			ta.style = UITweener.Style.PingPong;
			ta.duration = 0.5f;
			ta.from = 0.5f;
			ta.to = 1f;
			ta.Play();	
			
			allAlphaTweens.Add(ta);
		}
	}
	
	public void FadeSteps()
	{
		for(int i=0; i<allAlphaTweens.Count; i++)
		{
			allAlphaTweens[i].style = UITweener.Style.Once;
			UITexture tex = allAlphaTweens[i].gameObject.GetComponent<UITexture>();
			// The fade starts from the texture's current alpha, so it doesn't jump back to an end
			// value of the pulse.
			allAlphaTweens[i].from = tex.color.a;
			allAlphaTweens[i].to = 0f;
			allAlphaTweens[i].delay = 0f;
			allAlphaTweens[i].duration = 1f;
			allAlphaTweens[i].Play();
		}
		
		glimmer.SetActive(false);
		glimmerBlocker.SetActive(false);
	}
}
