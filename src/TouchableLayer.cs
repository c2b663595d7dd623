/*
 * Editor list item that shows the touchables registered on a layer, or a label saying none are
 * registered.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TouchableLayer : FancyListItem
{
	/// <summary>
	/// Not serialized, so the list is filled at runtime and starts empty after loading.
	/// </summary>
	[System.NonSerialized]
	public List<Touchable> 	registeredTouchables = new List<Touchable>();

	public override void	OnGUI()
	{
		if(registeredTouchables.Count > 0)
		{
			ListGUILabel("Registered Touchables:");
			for(int i = 0; i < registeredTouchables.Count; ++i)
			{
				Touchable 	touchable	= registeredTouchables[i];
				ListGUIObject<Touchable>(string.Empty, ref touchable);
			}
		}
		else ListGUILabel("No Registered Touchables");
	}
}

[System.Serializable]
public class TouchableLayerList : FancyList<TouchableLayer>
{}
