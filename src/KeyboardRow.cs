/*
 * Serializable row of keys sharing one key width and a right or center justification.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class KeyboardRow
{
	public enum EJustification
	{
		Right,
		Center
	}

	public int 						keyWidth;
	public EJustification 			justification;
	public List<KeyboardKeyInfo> 	keys;
}
