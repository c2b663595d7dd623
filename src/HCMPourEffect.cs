/*
 * StartPour enables only the pour effect at the given colour index; an index outside the array
 * leaves all of them disabled.
 */
using UnityEngine;

public class HCMPourEffect : MonoBehaviour
{
    public GameObject[] pourEffects;
    
    void Start()
    {
        StopPour();
    }
    
    public void StartPour(int inColorIndex)
    {
        for (int i=0; i<pourEffects.Length; ++i)
        {
            pourEffects[i].SetActive((i == inColorIndex));
        }
    }
    
    public void StopPour()
    {
    }
}
