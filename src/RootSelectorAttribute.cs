using System;

/// <summary>
/// Editor hint: the field holds a def of the named chart (its def name when useDefName, one of a list when inList).
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RootSelectorAttribute : Attribute
{
	public readonly string label;
	public readonly string chartName;
	public readonly bool useDefName;
	public readonly bool inList;
	public bool required = true;

	public RootSelectorAttribute(string label, string chartName, bool useDefName = false, bool inList = false)
	{
		this.label = label;
		this.chartName = chartName;
		this.useDefName = useDefName;
		this.inList = inList;
	}
}
