/*
 * A bundled name badge def reads its type, asset name and two colors from its chart row.
 */
using UnityEngine;

[System.Serializable]
public class NameBadgeDef : BundledDef
{
	public enum EBadgeType
	{
		BAR,
		BADGE
	};

	public EBadgeType		badgeType;
	public string			assetName;
	public Color			defaultColor;
	public Color			labelColor;

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		// BadgeType is stored as an int that follows the enum's order: 0 is BAR and 1 is BADGE.
		badgeType				= (EBadgeType)	LoadInt("BadgeType");
		assetName				= (string)		LoadString("AssetName");
		defaultColor			= (Color)		LoadColor("DefaultColor");
		labelColor				= (Color)		LoadColor("LabelColor");
	}

}

public class NameBadgeChartData : ChartDataObject<NameBadgeDef, NameBadgeChartData>
{
}
