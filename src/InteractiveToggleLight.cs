/*
 * Flips the assigned light object on or off on each touch start, and does nothing when none is
 * assigned.
 */
using UnityEngine;

public class InteractiveToggleLight : ManagedBehaviour
{
	public GameObject lightObject;

	public void TouchStart( Touchable inTouchable )
	{
		if (lightObject != null)
		{
			if ( !lightObject.activeInHierarchy )
			{
				SharedUtils.SetActive(lightObject, true);
			}
			else if ( lightObject.activeInHierarchy )
			{
				SharedUtils.SetActive(lightObject, false);
			}
		}
	}
}
