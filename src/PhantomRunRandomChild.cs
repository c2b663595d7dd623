using System.Collections.Generic;
using UnityEngine;

/**
 * PhantomRunRandomChild
 * Will automatically activate only one child on awake
 * and disable the rest
 **/
public class PhantomRunRandomChild : MonoBehaviour {
    /// <summary>
    /// Objects whose random child is picked together with this one, each avoiding names already
    /// chosen in the same pass.
    /// </summary>
    public GameObject[] otherObjects;
    bool _beenHandled;

    public bool BeenHandled {
        set { _beenHandled = value; }
    }

    /// <summary>
    /// On enable, one random top-level child of this object stays active and the rest are
    /// deactivated, then the same is done for each linked object. A linked object is flagged so its
    /// own next OnEnable skips picking once, and a flagged object clears the flag and returns.
    /// </summary>
    void OnEnable() {
        if (_beenHandled) {
            _beenHandled = false;
            return;
        }

        List <string> excludeList = new List<string>();
        EnableRandomChild(gameObject, ref excludeList);

        for (int i = 0; i < otherObjects.Length; ++i) {
            if (otherObjects[i] != null) {
                EnableRandomChild(otherObjects[i], ref excludeList);
                // Each linked object is expected to carry this component so it can be flagged.
                PhantomRunRandomChild prrc = otherObjects[i].GetComponent<PhantomRunRandomChild>();
                prrc.BeenHandled = true;
            }
            else {
                Dbg.LogWarning("PhantomRunRandomChild has an empty entry in its other objects. Look at: "+transform.name+" in: "+transform.root.name);
            }
        }        
    }

    /// <summary>
    /// Children whose names are already in the exclude list are deactivated and left out of the
    /// pick. If this object offers Rock, Log and Bush and Rock was picked earlier, the choice is
    /// between Log and Bush.
    /// </summary>
    void EnableRandomChild(GameObject inObj, ref List<string> refExcludeList) {
        Transform[] allChildren = inObj.GetComponentsInChildren<Transform>(true);

        List<GameObject> topLevelChildren = new List<GameObject>();

        for (int i = 0; i < allChildren.Length; ++i) {
            // if this is one of our top level children...
            if (allChildren[i].transform.parent == inObj.transform) {
                if (refExcludeList.Contains(allChildren[i].gameObject.name)) {
                    allChildren[i].gameObject.SetActive(false);
                    continue;
                }
                // add it to the list
                topLevelChildren.Add(allChildren[i].gameObject);
            }
        }

        // With only one candidate left, the list is cleared before the pick is added, so later
        // objects can reuse earlier names.
        if (topLevelChildren.Count == 1) {
            refExcludeList.Clear();
        }

        int index = UnityEngine.Random.Range(0, topLevelChildren.Count);
        for (int i = 0; i < topLevelChildren.Count; i++) {
            topLevelChildren[i].SetActive(i == index);
        }
        refExcludeList.Add(topLevelChildren[index].name);
    }
}
