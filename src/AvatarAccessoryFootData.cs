/*
 * Holds per-avatar settings for a foot accessory, with separate front and back bundles, each with
 * its own scale, offset, rotation and left/right flags. The lookup returns the first entry whose
 * avatarID matches, or null, and logs an error only when inShowErrors is true.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AvatarAccessoryFootOptions
{
	[RootSelector( "Base Avatar", "AvatarChartData", false, false )]
	public string avatarID;
	
	public string frontBundleID;
	public Vector3 frontScale = Vector3.one;
	public Vector3 frontOffset;
	public Vector3 frontRotation;
	public bool frontLeft;
	public bool frontRight;

	public string backBundleID;
	public Vector3 backScale = Vector3.one;
	public Vector3 backOffset;
	public Vector3 backRotation;
	public bool backLeft;
	public bool backRight;
	
	public static AvatarAccessoryFootOptions GetDefault()
	{
        AvatarAccessoryFootOptions options = new AvatarAccessoryFootOptions();
        options.frontBundleID = "Model1";
        options.frontScale = Vector3.one;
        options.frontOffset = Vector3.zero;
        options.frontRotation = Vector3.zero;
		// The field initializers leave the four side flags false, but this default turns on every
		// side for both front and back.
		options.frontLeft = true;
		options.frontRight = true;
        
		options.backBundleID = "Model1";
		options.backScale = Vector3.one;
		options.backOffset = Vector3.zero;
		options.backRotation = Vector3.zero;
		options.backLeft = true;
		options.backRight = true;

		return options;
    }
}

public class AvatarAccessoryFootDataObject : ScriptableObject
{
	public List<AvatarAccessoryFootOptions>		perAvatarSettings;
	
	public AvatarAccessoryFootOptions GetAccessoryOptionsForAvatarID( string inAvatarID, bool inShowErrors = true )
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
			// The message names the avatar through its chart definition, so that definition lookup
			// runs only when logging is enabled.
			Dbg.LogError( "Unable to find Accessory Data for avatarID " + ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID( inAvatarID ).defName + " in " + this.name );
		}
		
		return null;
	}
}
