/*
 * Holds a reference to one GameObject and defines no behavior of its own.
 */
using UnityEngine;

public class EnableWhenDebug : ManagedBehaviour
{
	public GameObject 		enableObj;
}
