/*
 * Holds per-light override flags and values that Actor_Global_Light applies while this component
 * is the most recently registered one.
 */
using UnityEngine;


[ExecuteInEditMode]
public class Actor_Local_Light : MonoBehaviour
{
	public bool			overrideDefaultLightPosition        = false;
	public Vector3		lightPosition			            = new Vector3(-5572.5f,2.2537f,4147.9f);

	public bool			overrideDefaultLightColor	        = false;
	public Color		lightColor				            = Color.white;

	public bool			overrideDefaultShadowLightRotation  = false;
	public Vector3		shadowLightRotation		            = new Vector3(49,36,-36);

	public bool			overrideDefaultShadowLightColor		= false;
	public Color		shadowLightColor	  		        = Color.black;
	
	
	
	
	// OnDrawGizmos
	void OnDrawGizmos()
	{
		// Outside play mode, gizmo drawing drives the global light's Update so edits show in the
		// scene view; nothing happens if no global light is enabled.
		if (!Application.isPlaying)
		{
			if (Actor_Global_Light.instance == null)	return;
			
			Actor_Global_Light.instance.Update();
		}
	}
	

	// Methods
	void	OnEnable ()	{	Actor_Global_Light.RegisterLocalLight(this);	}
	void	OnDisable ()	{	Actor_Global_Light.UnregisterLocalLight(this);}

}
