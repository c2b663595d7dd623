/*
 * Previews a clone of a given GameObject with a name label and optional spinning. Setup destroys
 * the previous clone and instantiates the new one at the parent's local origin on the parent's
 * layer. The loading group and the item parent are always shown opposite each other.
 */
using UnityEngine; 
using FENSANOR.NGUI; 
 
public class UI_Popup_ItemViewer : UIWindow 
{ 
    public UITexture texture2DItem;
	public Transform spawnedItemParent;
	public GameObject groupLoading;
	public UILabel labelName;
	public UI_SpinWithMouse spinScript;
	private GameObject currentClone;

	public override void Awake()
	{
		base.Awake();
		// The item parent stays hidden until the first Setup finishes.
		SharedUtils.SetActiveUI(spawnedItemParent.gameObject, false);
	}

	public void Setup(GameObject inGameObject, string inItemName, bool inSpinnable = true)
	{
		Loading(true);

		// Only one clone is kept; the previous one is destroyed before cloning.
		if (currentClone != null)
			Object.Destroy(currentClone);

		GameObject clonedObject = SharedUtils.Instance(inGameObject) as GameObject;
		currentClone = clonedObject;
		clonedObject.transform.parent = spawnedItemParent;
		clonedObject.transform.localScale = SharedUtils.One;
		clonedObject.transform.localPosition = SharedUtils.Zero;
		clonedObject.transform.localRotation = SharedUtils.Identity;
		SharedUtils.SetLayerRecursively(clonedObject, spawnedItemParent.gameObject.layer);

		labelName.text = inItemName;
		spinScript.enabled = inSpinnable;

		Loading(false);
	}

	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
		SharedUtils.SetActiveUI(spawnedItemParent.gameObject, !inValue);
	}
}
