/*
 * A world-space button that faces the UI camera on each update. It tweens in while the local
 * avatar moves in the world close below or near it, and tweens out otherwise. Clicking shows HUD
 * loading and opens the bundled facts window on the SYBEVAN coroutine host. It then waits for that
 * window's instance and sets it up with the facts chart ID and this transform.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_FactsButton : ManagedBehaviour
{
	[RootSelector("Facts Chart", "FactsChartData", false)]
	public string factsChartID;

	private UICamera _uiCam;
	
	private UICamera uiCam
	{
		get
		{
			if (_uiCam == null)
			{
				_uiCam	= UICamera.FindCameraForLayer(gameObject.layer);
			}
			
			return _uiCam;
		}
	}
	
	private Transform _panelTrans;
	
	private Transform panelTrans
	{
		get
		{
			if (_panelTrans == null)
			{
				_panelTrans = transform.GetChild(0);
			}

			return _panelTrans;
			
		}
	}

	public override void MUpdate()
	{
		base.MUpdate();
		
		if (factsChartID == null || PlayerCamera.instance.cachedCamera == null || Avatar_Local.instance == null)
		{
			return;
		}
		
		if (uiCam != null)
		{		
			Vector3 compensatedObjectPos		= gameObject.transform.position;
			compensatedObjectPos.x			= uiCam.transform.position.x;
			Vector3 lookRot				= uiCam.transform.position - compensatedObjectPos;
			gameObject.transform.rotation	= Quaternion.LookRotation(lookRot);
		}
		else
		{
			// Without a UI camera the component turns itself off, but the proximity check below
			// still runs for this frame.
			enabled = false;
		}
		
		Vector3	btnPos = transform.position;
		Vector3 avatarPos = Avatar_Local.instance.transform.position;
		
		float distance = Vector3.Distance(btnPos, avatarPos);
		
		// The avatar must be at most 1 unit above the button and within 6 units of it. At 0.5
		// above and 4 away while moving it tweens in; at 2 above it tweens out. An avatar below
		// the button gives a negative difference, so it passes the height test.
		bool tweenIn = (Avatar_Local.instance.Mover.State == ActorMoverState.MoveInWorld) && ((avatarPos.y - btnPos.y) <= 1f && distance <= 6f);
		
		if (tweenIn)
		{
			ButtonTweenIn();
		} 
		else 
		{
			ButtonTweenOut();
			
		}
	}
	
	/// <summary>
	/// Starting as shown means the first out-of-range update plays the tween out, while an in-range
	/// first update plays nothing.
	/// </summary>
	public UI_FactsButton()
	{
		_isShown = true;
	}
	
	public override void MStart()
	{
		base.MStart();
	}
	
	public void BtnClicked_OpenFactWindow()
	{
		UI_HUD.instance.Loading (true);
		SYBEVAN.instance.StartCoroutine (ShowFacts());
	}

	IEnumerator ShowFacts() {
		Dbg.LogWarning ("ShowFacts - Starting OpenBundledWindow");
		yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Facts"));
		Dbg.LogWarning ("ShowFacts - Ending OpenBundledWindow");

		int failures = 0;
		// Each null check adds a failure. On the 51st check the bundled window is opened again and
		// the count restarts, which repeats until an instance appears.
		while(UI_Window_Facts.instance == null)
		{
			Dbg.Log("UI_Window_Facts is null");
			failures++;
			if (failures > 50) {
				failures = 0;
				Dbg.LogWarning("UI_FactsButton attempting to recover fact window");
				yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Facts"));	
			} else {
				yield return null;
			}
		}
		
		Dbg.LogWarning ("UI_Window_Facts instance is not null, starting setup");
		UI_Window_Facts.instance.Setup(factsChartID, transform);
	}

	private bool _isShown;

	/// <summary>
	/// _isShown gates both tweens so group 5 plays only when the state changes, not on every
	/// update.
	/// </summary>
	private void ButtonTweenIn()
	{
		if (_isShown == true)
		{
			return;
		}

		_isShown	= true;

		UIUtils.PlayTweenGroup(gameObject, 5);
	}

	private void ButtonTweenOut()
	{
		if (_isShown == false)
		{
			return;
		}

		_isShown	= false;

		UIUtils.PlayTweenGroup(gameObject, 5, false);
	}
}
