/*
 * Removes the startup window by destroying its GameObject timeToDestroy seconds after MStart.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class UI_Window_Startup : FENSANOR.NGUI.UIWindow {

	public float timeToDestroy;

	public override void MStart()
	{
		base.MStart();
		// Unity stops coroutines on a deactivated GameObject, so hosting the wait on
		// SYBEVAN.instance keeps the countdown independent of this window.
		SYBEVAN.instance.StartCoroutine(DestroyWindow());
	}

	IEnumerator DestroyWindow()
	{
		yield return new WaitForSeconds(timeToDestroy);
		Destroy(gameObject);
	}
}
