/*
 * Each time it is enabled, shows either the stock UIInput fields or the UIInputAJ fields under
 * this object, depending on whether a custom keyboard is available.
 */
using UnityEngine;
using System.Collections.Generic;

using FENSANOR.NGUI;


[ManagedBehaviourManager("WindowManager")]
public class KeyboardSwitcher : ManagedBehaviour {

	UIInput[] _foundInputs;
	UIInputAJ[] _foundAJInputs;

	
	bool _useCustomKeyboard = false;
	
	List<string> _languages;

	public override void MAwake()
	{
		base.MAwake();

		// This is read once here. Later changes reach only the log in MOnEnable, not the switch.
		_useCustomKeyboard = KeyboardManager.CustomKeyboardAvailable;

		// Passing true also finds inactive inputs, which matters because this class hides half of
		// them.
		_foundInputs = gameObject.GetComponentsInChildren<UIInput>(true);
		_foundAJInputs = gameObject.GetComponentsInChildren<UIInputAJ>(true);
	}
	
	public override void MOnEnable()
	{
		base.MOnEnable();
		
		Dbg.Log("Custom Keyboard Set to " + KeyboardManager.CustomKeyboardAvailable);
		
		// The two kinds are expected to come in pairs, one of each per field.
		if(_foundInputs.Length != _foundAJInputs.Length)
		{
			UIWindow window = GetComponentInParent<UIWindow>();
			Dbg.LogError("Keyboard input counts do not match! this should not happen!  Parent window is "+window.name);
		}
		
		for(int i=0; i<_foundInputs.Length; i++)
		{
			SharedUtils.SetActiveUI(_foundInputs[i].gameObject, !_useCustomKeyboard);
		}
		
		for(int i=0; i<_foundAJInputs.Length; i++)
		{
			SharedUtils.SetActiveUI(_foundAJInputs[i].gameObject, _useCustomKeyboard);
		}
	}
}
