using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class EBookSplash : ManagedBehaviour
{
	public Transform returnSpawnPoint;
	
	public override void MStart()
	{
		base.MStart();
		
		// The coroutine runs on SYBEVAN's instance rather than on this object, so deactivating this
		// object does not stop it.
		SYBEVAN.instance.StartCoroutine(RegisterWithHUD());
	}
	
	#region sene visuals
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(gameObject.transform.position, 0.5f);
	}
	#endregion
	
	#region EBOOK SPLASH

	IEnumerator RegisterWithHUD()
	{
		// Waits one frame at a time until the HUD exists, so registration works no matter which
		// object starts first.
		while(UI_HUD.instance == null)
		{
			yield return null;
		}
		
		UI_HUD.instance.ExternalEBook(this);
	}
	#endregion
}
