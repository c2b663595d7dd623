/*
 * Holds a list of objects assigned in the inspector, for other code to reach through this
 * component.
 */
using UnityEngine;

public class UIReferences : MonoBehaviour
{
	public Object[] sharedReferences;
}
