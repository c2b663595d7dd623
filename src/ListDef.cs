/*
 * Reads a list row: a localized name ID, a chart name plus def IDs, and '|'-separated strings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ListDef :  BaseDef
{
	public string 		localizedNameID;
	public string		refsChart		= "-1";
	public List<string> refs 			= new List<string>();
	public List<string> strings 		= new List<string>();

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		localizedNameID		= (string)LoadString("LocalizedNameRef");
		refs				= (List<string>)LoadStringList("Refs");
		// The first Refs entry names the chart and is removed, e.g. [Audio, 12, 34] gives
		// refsChart Audio and refs [12, 34]; with no entries refsChart stays "-1".
		if(refs.Count > 0)
		{
			refsChart = refs[0];
			refs.RemoveAt(0);
		}
		strings				= (List<string>)LoadStringList("Strings", '|');
	}
}
