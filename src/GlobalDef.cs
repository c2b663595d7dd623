/*
 * One global chart row holding int, float, string and bool values; GlobalChartEnabling reads the
 * bool and ChatChartData reads ints.
 */
using UnityEngine;

[System.Serializable]
public class GlobalDef : BaseDef 
{
	public int intValue;
	public float floatValue;
	public string stringValue;
	public bool boolValue;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		intValue = LoadInt("Int");
		floatValue = LoadFloat("Float");
		stringValue = LoadString("String");
		boolValue = LoadBool("Bool");
	}
}
