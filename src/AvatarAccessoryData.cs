/*
 * Holds per-avatar placement settings for an accessory bundle and finds the entry for a given
 * avatar ID. The lookup scans the list in order and returns the first entry whose avatarID
 * matches, or null, after logging an error if asked to.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AvatarAccessoryOptions
{
	[RootSelector( "Base Avatar", "AvatarChartData", false, false )]
	public string avatarID;
	public string bundleID;
	public Vector3 scale = Vector3.one;
	public Vector3 offset;
	public Vector3 rotation;
	public bool alternateAttachPoint;
	public bool disableEarLayer;

	public static AvatarAccessoryOptions GetDefault()
	{
        AvatarAccessoryOptions options = new AvatarAccessoryOptions();
        // The default names bundle Model1 with unit scale and no offset or rotation, and leaves
        // both flags false.
        options.bundleID = "Model1";
        options.scale = Vector3.one;
        options.offset = Vector3.zero;
        options.rotation = Vector3.zero;
        return options;
    }
}

public class AvatarAccessoryDataObject : ScriptableObject
{
	public List<AvatarAccessoryOptions>		perAvatarSettings;

	public AvatarAccessoryOptions GetAccessoryOptionsForAvatarID( string inAvatarID, bool inShowErrors = true )
	{
		for( int i = 0; i <  perAvatarSettings.Count; i++ )
		{
			if( perAvatarSettings[i].avatarID == inAvatarID )
			{
				return perAvatarSettings[i];
			}
		}

		if( inShowErrors == true )
		{
			Dbg.LogError( "Unable to find Accessory Data for avatar " + ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID( inAvatarID ).defName + " in " + this.name );
		}

		return null;
	}
}
