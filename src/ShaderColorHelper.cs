/*
 * Writes shaderColor to the renderer material's _Color every frame. On a Fade request it eases the
 * alpha from startAlpha to endAlpha over fadeTime; a negative timer means no fade is running.
 */
using UnityEngine;

public class ShaderColorHelper : MonoBehaviour 
{
	public Color shaderColor = Color.white;
	
	[Header("Fade")]
	public bool doFade = false;
	public float fadeTime = 1f;
	public float startAlpha = 1f;
	public float endAlpha = 0f;
	private float _fadeTimer = -1;
	
	private Renderer myRenderer;
	
	void Start () 
	{
		myRenderer = GetComponent<Renderer>();
		SetShaderColor();
	}
	
	void Update () 
	{
		if (doFade)
		{
			shaderColor.a = startAlpha;
			_fadeTimer = fadeTime;
			doFade = false;
		}
		else if (_fadeTimer >= 0)
		{
			_fadeTimer -= Time.deltaTime;
			// With fadeTime 1 and alpha going from 1 to 0, the alpha is 0.75 after 0.25 s, and the
			// last step clamps to endAlpha exactly.
			shaderColor.a = Mathf.Lerp(startAlpha, endAlpha, 1f - Mathf.Clamp01(_fadeTimer / fadeTime));	
		}
	    
		SetShaderColor();
	}

	private void SetShaderColor()
	{
		if (myRenderer == null)
		{
			return;	
		}
		
		myRenderer.material.SetColor("_Color", shaderColor);	
	}
	
	public void Fade()
	{
		doFade = true;
	}
	
	public void Fade(float inTime, float inStartAlpha, float inEndAlpha)
	{
		fadeTime = inTime;
		startAlpha = inStartAlpha;
		endAlpha = inEndAlpha;
		doFade = true;
	}
}
