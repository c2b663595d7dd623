using UnityEngine;

/// <summary>
/// A store display that shows one purchasable item; StoreManager fills it and sizes its collider.
/// </summary>
public class StoreAccessory : MonoBehaviour
{
	public BoxCollider boxCollider;
	[System.NonSerialized] public string storeID;
	[System.NonSerialized] public PurchasedItemInfo info;

	public void External_SetupAccessory(string inStoreID, PurchasedItemInfo inInfo)
	{
		storeID = inStoreID;
		info = inInfo;
		if (boxCollider == null) boxCollider = GetComponent<BoxCollider>();
		if (boxCollider == null) boxCollider = gameObject.AddComponent<BoxCollider>();
	}
}
