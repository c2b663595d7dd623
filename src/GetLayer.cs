/*
 * Each public method passes a fixed layer name and the flag to Get, which looks the name up with
 * LayerMask.NameToLayer on every call.
 */
using UnityEngine;

/// <summary>
/// The game's layers by name. Without includeAccessories a call gives the layer number; with it, the
/// mask of the layer and the accessories layer, for raycasts that must also hit worn items.
/// </summary>
public static class GetLayer
{
	/// <summary>
	/// The two results differ in kind. Without includeAccessories it returns a layer index to
	/// compare with a GameObject's layer; with it, a bit mask for physics queries.
	/// </summary>
	static int Get(string inName, bool includeAccessories)
	{
		int layer = LayerMask.NameToLayer(inName);
		// For example, if the layer were 8 and Accessories were 9, the mask would be (1 << 8) | (1
		// << 9) = 768, while the plain result would be 8.
		return includeAccessories ? (1 << layer) | (1 << LayerMask.NameToLayer("Accessories")) : layer;
	}

	public static int DefaultCollision(bool includeAccessories = false) { return Get("DefaultCollision", includeAccessories); }
	public static int DenCollision(bool includeAccessories = false) { return Get("DenCollision", includeAccessories); }
	public static int DenItemCollision(bool includeAccessories = false) { return Get("DenItemCollision", includeAccessories); }
	public static int EBook(bool includeAccessories = false) { return Get("EBook", includeAccessories); }
	public static int FadingObject(bool includeAccessories = false) { return Get("FadingObject", includeAccessories); }
	public static int Keyboard(bool includeAccessories = false) { return Get("Keyboard", includeAccessories); }
	public static int NamebadgeCollision(bool includeAccessories = false) { return Get("NamebadgeCollision", includeAccessories); }
	public static int Player(bool includeAccessories = false) { return Get("Player", includeAccessories); }
	public static int PlayerInteract(bool includeAccessories = false) { return Get("PlayerInteract", includeAccessories); }
	public static int TouchCollision(bool includeAccessories = false) { return Get("TouchCollision", includeAccessories); }
	public static int TouchCollisionLocal(bool includeAccessories = false) { return Get("TouchCollisionLocal", includeAccessories); }
	public static int TouchCollisionPanZoom(bool includeAccessories = false) { return Get("TouchCollisionPanZoom", includeAccessories); }
	public static int UI3D(bool includeAccessories = false) { return Get("UI3D", includeAccessories); }
	public static int UIPopups(bool includeAccessories = false) { return Get("UIPopups", includeAccessories); }
	public static int WorldCollision(bool includeAccessories = false) { return Get("WorldCollision", includeAccessories); }
}
