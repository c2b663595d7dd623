/*
 * Keeps the first CameraBackground alive across scene loads and destroys the whole object of any
 * later duplicate.
 */
using UnityEngine;

public class CameraBackground : MonoBehaviour 
{
	public static CameraBackground instance {get; private set;}

	void Awake()
	{
		if(instance != null)
		{
			Dbg.Log("CameraBackground.instance already exist - Destroy new CameraBackground");

			Destroy(this.gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
}
