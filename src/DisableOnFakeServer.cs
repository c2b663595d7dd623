/*
 * In fake-server mode, this sets the object's UI active state to the opposite of isDisabled, then
 * asks any parent UIGrid to lay out again.
 */
using UnityEngine;

public class DisableOnFakeServer : MonoBehaviour
{
    public bool isDisabled = true;

	// Use this for initialization
	void Start ()
    {
        if (NetworkManager.IsFakeServerMode)
        {
            SharedUtils.SetActiveUI(gameObject, !isDisabled);
        }

        UIGrid parentGrid = GetComponentInParent<UIGrid>();
        if (parentGrid != null)
        {
            parentGrid.repositionNow = true;
        }
	}
}
