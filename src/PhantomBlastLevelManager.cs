/*
 * Holds the level prefabs and swaps between them. LoadLevel destroys the current instance, clamps
 * the index so 5 with three prefabs loads index 2, instantiates the prefab at the origin under
 * this object, and exposes its start transform as levelStart for placing the ball and camera.
 */
using UnityEngine;

public class PhantomBlastLevelManager : MonoBehaviour 
{
    private PhantomBlastGameManager gameManager;
    public GameObject[] levelList;
    public PhantomBlastLevel currentLevel;
    public Transform levelStart;

    public void Start() 
    {
        gameManager = MiniGameBase.instance as PhantomBlastGameManager;
        gameManager.levelManager = this;
    }

    public void LoadLevel(int index) 
    {
        if (currentLevel != null) 
        {
            Destroy(currentLevel.gameObject);
        }
        
        if (index > levelList.Length-1) 
        {
            index = levelList.Length-1;
        }

        GameObject go = Instantiate(levelList[index], Vector3.zero, Quaternion.identity) as GameObject;
        currentLevel = go.GetComponent<PhantomBlastLevel>();
        levelStart = currentLevel.startPosition;
        currentLevel.transform.parent = transform;
    }
}
