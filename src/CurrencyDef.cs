/*
 * Loads a currency's UI scale, rotation and position and its bundle ID, and can spawn an optional
 * attachment model from that bundle under a parent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CurrencyDef : BaseDef 
{
	public float uiScale;
	
	public string bundleID;
	public bool hasAttachment = false;
	
	public Vector3 uiRotation = SharedUtils.Zero;
	public Vector3 uiPosition = SharedUtils.Zero;
	
	public override void LoadEntry()
	{
		base.LoadEntry();
		uiScale = LoadFloat("UIScale");
		uiRotation = LoadVector3("UIRotation");
		uiPosition = LoadVector3("UIPosition");
		hasAttachment = LoadBool("HasAttachment");
		bundleID = LoadString("BundleID");
	}

	public IEnumerator SpawnAttachment(GameObject parent)
	{
		// Returns without loading anything when the def has no attachment or when no BundleManager
		// instance exists.
		if(!hasAttachment || BundleManager.instance == null) yield break; //early out if there is no attachment avaialble
		
		GameObject asset = null;
		// The asset path is the bundle ID followed by "/Attachment/"; for example, bundle ID
		// "coins" gives "coins/Attachment/".
		string path = bundleID + "/Attachment/";
		// Waits for the bundle load coroutine to finish; the callback stores the loaded object,
		// and asset stays null if the callback never fires, which ends the coroutine at the next
		// check.
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.InstantiateBundledAssetAtPath<GameObject>(path, delegate(GameObject loadedAsset) { asset = loadedAsset; }));
		
		if(asset == null) yield break;
		
		if(parent != null) {asset.transform.parent = parent.transform;}
		// The local position and rotation are reset even when no parent was given.
		asset.transform.localPosition = SharedUtils.Zero;
		asset.transform.localRotation = SharedUtils.Identity;	
	}
}
