/*
 * In Start, shows or hides a target object from a debug chart bool, optionally inverted, then
 * flags any parent UIGrid to reposition.
 */
using UnityEngine;

public class DebugChartEnabling : ManagedBehaviour
{
	[RootSelectorAttribute("Enable ID", "DebugChartData")]
	public string enableID;
	public GameObject gameObjectReference;
	public bool inverse;
	public bool valueInReleaseMode = true;
	
	
	public override void MStart()
	{
		base.MStart();
		
		// A missing def is only logged; the code still reads and applies a value.
		if(DebugChartData.GetDefWithDefID(enableID) == null)
		{
			Dbg.LogError("Failed to find disabler def "+gameObject.name, gameObject);
		}


		// Outside the editor, GetBoolWithDefID returns valueInReleaseMode whatever the chart
		// holds, so release builds depend only on that field.
		bool shouldBeEnabled = DebugChartData.GetBoolWithDefID(enableID, valueInReleaseMode);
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
