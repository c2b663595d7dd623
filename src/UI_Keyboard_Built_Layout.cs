using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI_keyboard_built_layout.cs
/// 
/// This class the literal layout and physical game object extraction for one of
/// the four keyboard configurations built in the unity editor...
/// 
/// To create new key layouts, simply instantiate the UI_keyboard_Key.prefab, set the column
/// then row as prefab values, name according to KeyboardKeyName enum list, parent to your keyboard
/// parent transform, physically move and set anchor points for your key, then add that key to the
/// active layout...
/// 
/// when your finished layout...
/// 
/// Place your keyboard prefab in the content of the team_setup scene and then tweak
/// as necessary, ready up to test your keyboard...
/// </summary>
public class UI_Keyboard_Built_Layout : MonoBehaviour 
{
	#region serialized values
	
	public KeyboardType layoutType;
	public Transform parentTransform;
	public UISprite backgroundSprite;
	public UIAnchor anchor;
	
	#endregion
	
	#region page values
	
	bool _shiftState;
	/// <summary>
	/// Runtime state, not saved with the prefab, so it starts empty or false in each built layout.
	/// </summary>
	[System.NonSerialized]
	public bool capsLock = false;
	[System.NonSerialized]
	public List<UI_Keyboard_Key> builtKeys = new List<UI_Keyboard_Key>();
	
	#endregion
	
	#region properties
	
	public bool shiftState
	{
		set { _shiftState = value; }
		// Caps lock counts as shift, and setting shift false does not clear capsLock.
		get { return (capsLock || _shiftState); }
	}
	
	#endregion
	
	#region public functions
	
	public void ApplySkin( UI_Keyboard_Skin inSkin )
	{
		// A null skin leaves both background and keys unchanged.
		if( inSkin != null )
		{
			backgroundSprite.atlas = inSkin.skinAtlas;
			backgroundSprite.spriteName = inSkin.GetTextureForSkinID(KeyboardSkinID.KeyboardBackground).name;
			
			// Only keys in builtKeys get the skin; keys not added there keep their old look.
			for( int i = 0; i < builtKeys.Count; ++i )
			{
				UI_Keyboard_Key builtKey = builtKeys[i];
				
				builtKey.ApplySkin( inSkin );
			}
		}
	}
	
	#endregion
}
