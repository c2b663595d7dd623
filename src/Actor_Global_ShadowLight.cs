/*
 * Lets other scripts find the enabled shadow light; Actor_Global_Light rotates its transform.
 */
using UnityEngine;


public class Actor_Global_ShadowLight : MonoBehaviour
{
	public static Actor_Global_ShadowLight		instance			= null;

	private	void OnEnable ()	{	instance	= this;		}
	void OnDisable ()			{	instance	= null;		}
	
	
}
