/*
 * Editor list types for touch layer modes, where each mode shows a nested list of layer items
 * drawn as headers only.
 */
using UnityEngine;

[System.Serializable]
public class TouchableLayerModeLayerItem : FancyListItem
{
	public override bool ShowHeaderOnly()
	{
		return true;
	}
}

[System.Serializable]
public class TouchableLayerModeLayerList : FancyList<TouchableLayerModeLayerItem>
{}

[System.Serializable]
public class TouchableLayerMode : FancyListItem
{
	public TouchableLayerModeLayerList	layers;

	/// <summary>
	/// Draws the nested layers list under a "Layers" label.
	/// </summary>
	public override void	OnGUI()
	{
		ListGUIFancyList<TouchableLayerModeLayerList>(
			"Layers",
			layers
		);
	}
}

[System.Serializable]
public class TouchableLayerModeList : FancyList<TouchableLayerMode>
{}
