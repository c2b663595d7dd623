/*
 * Holds only an integer def ID and has no behavior.
 */
using UnityEngine;

public class ShopItem
{
	public int defId;
}
