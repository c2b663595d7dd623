using UnityEngine;

public class SortingGameUI : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        
    }
    
    // Update is called once per frame
    void Update ()
    {
		
    }
}
