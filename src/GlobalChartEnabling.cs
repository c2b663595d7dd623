/*
 * In Start, shows or hides a target object from a global chart bool, optionally inverted, then
 * flags any parent UIGrid to reposition.
 */
using UnityEngine;

public class GlobalChartEnabling : ManagedBehaviour
{
	[RootSelectorAttribute("Enable ID", "GlobalChartData")]
	public string enableID;
	public GameObject gameObjectReference;
	public bool inverse;
	
	public override void MStart()
	{
		base.MStart();
		
		// A missing def is only logged; the bool is still read and applied.
		if(GlobalChartData.GetDefWithDefID(enableID) == null)
		{
			Dbg.LogError("Failed to find disabler def "+gameObject.name, gameObject);
		}
		
		bool shouldBeEnabled = GlobalChartData.GetBoolWithDefID(enableID);
		if(inverse)
		{
			shouldBeEnabled = !shouldBeEnabled;
		}
		
		// With no reference set, this component's own object is toggled.
		if(gameObjectReference == null)
		{
			SharedUtils.SetActiveUI(gameObject, shouldBeEnabled);
		}
		else
		{
			SharedUtils.SetActiveUI(gameObjectReference, shouldBeEnabled);
		}
		
		UIGrid parentGrid = GetComponentInParent<UIGrid>();
		if(parentGrid != null)
		{
			parentGrid.repositionNow = true;
		}
	}
}
