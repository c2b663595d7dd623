/*
 * Spawns the helper armadillo model under this object at start. It is shrunk to 0.7, turned 180
 * degrees about Y, has its ball child hidden and is given the assigned animator controller before
 * going idle. Every animation change goes through SetAnimationState, which cross-fades to the
 * named state on layer 0 over zero duration, so the switch is instant.
 */
using UnityEngine;

public class LongShotHelperArmadillo : MonoBehaviour {
    public GameObject armadilloAsset;
    public RuntimeAnimatorController armadilloAnimator;

    private GameObject armadilloObj;
    public Animator armadilloAnim;

    // Use this for initialization
    void Start () {
        armadilloObj = (GameObject)Instantiate(armadilloAsset, Vector3.zero, Quaternion.identity);
        armadilloObj.transform.parent = transform;
        armadilloObj.transform.localPosition = Vector3.zero;
        armadilloObj.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
        armadilloObj.transform.eulerAngles = new Vector3(0, 180, 0);

        armadilloObj.transform.FindChild("Armadillo_Ball").gameObject.SetActive(false);

        armadilloObj.GetComponent<Animator>().runtimeAnimatorController = armadilloAnimator;
        armadilloAnim = armadilloObj.GetComponent<Animator>();
        SetIdle();
    }

    // Set Animation State
    public void SetAnimationState(string inStateName)
    {
        armadilloAnim.CrossFade(inStateName, 0, 0);
    }

    // Set Idle Animation
    public void SetIdle()
    {
        SetAnimationState("Helper_Idle");
    }

    // Set Reel Forward Animation
    public void SetReelForward()
    {
        SetAnimationState("Helper_Push");
    }

    // Set Reel Backward Animation
    public void SetReelBackward()
    {
        SetAnimationState("Helper_Push");
    }

}
