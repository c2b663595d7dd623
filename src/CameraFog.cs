/*
 * Turns scene fog on or off only while this camera renders, restoring the previous setting
 * afterward.
 */
using UnityEngine;

public class CameraFog : MonoBehaviour
{
	private bool previousFogEnabled;
	public bool fogEnabled = true;
	
	void OnPreRender()
	{
		previousFogEnabled = RenderSettings.fog;
		RenderSettings.fog = fogEnabled;
	}
	
	
	void OnPostRender()
	{
		RenderSettings.fog = previousFogEnabled;
	}
}
