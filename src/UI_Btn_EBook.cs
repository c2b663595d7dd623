/*
 * Ebook button. Setup stores the def and loads its bundled model into modelParent while
 * groupLoading is shown. Clicking opens the IAP window for a paid book the user does not own;
 * otherwise it launches the book's mini game.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_EBook : ManagedBehaviour
{
	public Transform modelParent;
	
	private EBookDef _ebookDef;
	
	public GameObject groupLoading;
	
	public void BtnClicked_Ebook()
	{
		if (_ebookDef.isIAP && !UserInfo.Me.HasEBook(_ebookDef.defID))
		{
			UI_Window_IAP.Open(_ebookDef.iapRefArray);
		}
		else
		{
			SharedUtils.LoadMiniGame(_ebookDef.miniGameRef);
		}
	}
	
	public void Setup(EBookDef inEBookDef)
	{
		_ebookDef = inEBookDef;
		StartCoroutine(LoadTexture());
	}
	
	private IEnumerator LoadTexture()
	{
		Loading(true);
		string path = _ebookDef.bundleID;
		GameObject asset = null;
		// The bundle load returns its asset through the callback. It is then instanced under
		// modelParent with an identity transform and this button's layer.
		yield return StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<GameObject>(path, delegate(GameObject loadedAsset){
			asset = loadedAsset;
		}));
		GameObject clone = SharedUtils.Instance(asset) as GameObject;
		clone.transform.parent = modelParent;
		clone.transform.localPosition = SharedUtils.Zero;
		clone.transform.localRotation = SharedUtils.Identity;
		clone.transform.localScale = SharedUtils.One;
		SharedUtils.SetLayerRecursively(clone, gameObject.layer);
		Loading(false);
	}

	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}

	/// <summary>
	/// Destroy runs at the end of the frame, so childCount stays stable while this loop removes the
	/// loaded models.
	/// </summary>
	public override void MOnDestroy()
	{
		base.MOnDestroy ();
		for (int i = 0; i < modelParent.childCount; ++i)
		{
			Transform child = modelParent.GetChild(i);
			Destroy(child.gameObject);
		}
	}
}
