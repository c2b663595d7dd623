/*
 * Base for den items; only subclasses set the accessory info.
 */
using UnityEngine;

public class DenItemBase : ManagedBehaviour
{
	public DenAccessoryInfo denAccessoryInfo { get; protected set; }
}
