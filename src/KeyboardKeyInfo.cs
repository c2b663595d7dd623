/*
 * Describes one keyboard key: its base and alternate strings, the command it triggers, its icon, a
 * width multiplier and optional popup strings. The read-only properties derive behaviour from the
 * command (Backspace repeats, Shift is holdable and double-tappable) or from whether popup strings
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KeyboardKeyInfo
{
	public string 						keyString;
	public string 						keyString_alt;
	public KeyboardKeyCommand 			command;
	public KeyboardSkinID 				skinIconID;
	[System.NonSerialized]
	public bool isPopupKey 					= false;
	public float 						sizeMult 				= 1.0f;
	public List<string> 				popupKeyList			= new List<string>();

	/// <summary>
	/// Non-letter keys always give null; letter keys give keyString_alt when shifted, otherwise
	/// keyString, and an empty string also comes back as null.
	/// </summary>
	public string GetString(bool inShifted)
	{
		if (!IsLetter)
		{
			return null;
		}

		string inputString 					= null;

		if (inShifted)
		{
			if (keyString_alt != null && keyString_alt != "")
			{
				inputString 				= keyString_alt;
			}
		}
		else
		{
			if (keyString != null && keyString != "")
			{
				inputString 				= keyString;
			}
		}

		return inputString;
	}

	public bool IsLetter
	{
		get
		{
			return command == KeyboardKeyCommand.Letter;
		}
	}

	public bool IsRepeater
	{
		get
		{
			return command == KeyboardKeyCommand.Backspace;
		}
	}

	public bool IsHoldable
	{
		get
		{
			return command == KeyboardKeyCommand.Shift;
		}
	}

	public bool IsPopup
	{
		get
		{
			return popupKeyList.Count > 0;
		}
	}

	public bool IsDoubleTappable
	{
		get
		{
			return command == KeyboardKeyCommand.Shift;
		}
	}
}
