/*
 * Holds the grid object list that ObjectPatternSpawner reads.
 */
using UnityEngine;

public class PatternObjects : MonoBehaviour
{
	#region public varibles
	[FancyListAttribute("Grid Objects")]
	public GridObjectTypeList gridObjectList;
	#endregion
}
