/*
 * Pushes lighting values into global shader properties. Each of position, light colour, shadow
 * colour and shadow-light rotation comes from the most recently registered Actor_Local_Light when
 * that light sets the matching override flag, and from the default fields otherwise. Local lights
 * add themselves to a static list when enabled and remove themselves when disabled, so the list
 * follows enable order. Update compares each value with a cached copy and writes only what
 * changed.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class Actor_Global_Light : MonoBehaviour
{
	/// <summary>
	/// Set to the instance most recently enabled and set back to null whenever an instance is
	/// disabled.
	/// </summary>
	public static 	Actor_Global_Light	        instance			    = null;
	
	/// <summary>
	/// Static, so registrations are kept apart from any one instance; the properties below read
	/// only the last entry.
	/// </summary>
	private static	List<Actor_Local_Light>		_localLightList			= new List<Actor_Local_Light>();
	public	        Texture2D 			        brdfTexture 			= null;
	private	        Texture2D 			        _lastBrdfTexture;
	public	        Texture2D 			        eyeBrdfTexture 			= null;
	private	        Texture2D 			        _lastEyeBrdfTexture;

	public	Vector3		            defaultLightPosition	            = new Vector3(-5572.5f,2.2537f,4147.9f);
	/// <summary>
	/// Example: with lights A then B registered, B decides; if B does not override position, the
	/// default is used even when A does.
	/// </summary>
	private	Vector3		            position				            { get { if(_localLightList.Count > 0 && _localLightList[_localLightList.Count -1].overrideDefaultLightPosition)       return _localLightList[_localLightList.Count -1].lightPosition; return defaultLightPosition; } }
	private Vector3				    _lastPosition			            = Vector3.zero;
	
	public	Color		            defaultLightColor		            = Color.white;
	private	Color		            lightColor				            { get { if(_localLightList.Count > 0 && _localLightList[_localLightList.Count -1].overrideDefaultLightColor)        return _localLightList[_localLightList.Count -1].lightColor;    return defaultLightColor; } }
	private	Color		            _lastLightColor;
	
	public	Vector3		            defaultShadowLightRotation	        = new Vector3(49,36,-36);
	private	Vector3		            shadowLightRotation		            { get { if(_localLightList.Count > 0 && _localLightList[_localLightList.Count -1].overrideDefaultShadowLightRotation) return _localLightList[_localLightList.Count -1].shadowLightRotation; return defaultShadowLightRotation; } }
	private	Vector3		            _lastShadowLightRotation;
	
	public	Color		            defaultShadowLightColor		        = new Color(0.25f,0,0.25f,0.5f);
	private	Color		            shadowLightColor	  	            { get { if(_localLightList.Count > 0 && _localLightList[_localLightList.Count -1].overrideDefaultShadowLightColor)  return _localLightList[_localLightList.Count -1].shadowLightColor; return defaultShadowLightColor; } }
	private	Color		            _lastShadowLightColor;
	
	// Local Lights
	public	static void	RegisterLocalLight(Actor_Local_Light inLight)	{	if(_localLightList.Contains(inLight))    					return;	_localLightList.Add(inLight);	}
	public	static void	UnregisterLocalLight(Actor_Local_Light inLight)	{	if(!_localLightList.Contains(inLight))    					return;	_localLightList.Remove(inLight);	}

	
	private	void OnEnable ()	{	instance	= this;		}
	void OnDisable ()			{	instance	= null;		}
	
	

	// Update
	public void	Update ()
	{
		if (brdfTexture != _lastBrdfTexture) {
			_lastBrdfTexture		= brdfTexture;
			Shader.SetGlobalTexture("_AJ_Global_BRDF", brdfTexture);	}

		if (eyeBrdfTexture != _lastEyeBrdfTexture) {
			_lastEyeBrdfTexture	= eyeBrdfTexture;
			Shader.SetGlobalTexture("_AJ_Global_Eye_BRDF", eyeBrdfTexture);	}

		// The cached rotation is only updated once a shadow light exists, so a change made while
		// none is enabled is applied on a later Update.
		if (_lastShadowLightRotation != shadowLightRotation && Actor_Global_ShadowLight.instance != null)
		{
			_lastShadowLightRotation								= shadowLightRotation;
			Actor_Global_ShadowLight.instance.transform.eulerAngles	= _lastShadowLightRotation;
		}
		
		
		// A change in any one value rewrites all three globals together; the cached colours start
		// all-zero, so a white default light colour is sent on the first Update.
		if (_lastPosition != position || _lastLightColor != lightColor || _lastShadowLightColor != shadowLightColor)
		{
			_lastPosition		= position;
			Shader.SetGlobalVector("_AJ_Global_Light_Pos", _lastPosition);
			
			_lastLightColor		= lightColor;
			Shader.SetGlobalColor("_AJ_Global_Light_Color", _lastLightColor);
			
			_lastShadowLightColor = shadowLightColor;
			Shader.SetGlobalColor("_AJ_Global_Shadow_Color", _lastShadowLightColor);
		}
	}
	
	
}
