/*
 * Holds a grid of cup models, one GameObject per type and color, and shows the chosen one:
 * ChangeCup checks the pair, hides all models, shows the chosen one and stores its indices in
 * cupType and cupColorIndex.
 */
using UnityEngine;

public class HCMCup : MonoBehaviour
{
    public int cupType;
    public int cupColorIndex;

    public Cup[] cups;

    [System.Serializable]
    public class Cup
    {
        public GameObject[] cupColors;
    }

    public void UpdateCupGraphics()
    {
        ChangeCup(cupType, cupColorIndex);
    }

    /// <summary>
    /// An empty array or an index past the end of either array returns without touching visibility
    /// or the stored indices.
    /// </summary>
    public void ChangeCup(int inCupType, int inColorIndex)
    {
        if ((cups == null) || (cups.Length <= 0))
            return;
        if (inCupType >= cups.Length)
            return;

        GameObject[] cupColors = cups[inCupType].cupColors;

        if ((cupColors == null) || (cupColors.Length <= 0))
            return;
        if (inColorIndex >= cupColors.Length)
            return;

        HideCup(-1);
        ShowCup(inCupType, inColorIndex);

        cupType = inCupType;
        cupColorIndex = inColorIndex;
    }

    public void CycleCupColor()
    {
        cupColorIndex++;
        // Wraps around the current type's colors; for example, with 3 colors index 2 becomes 3 % 3
        // = 0.
        cupColorIndex = cupColorIndex % cups[cupType].cupColors.Length;
        UpdateCupGraphics();
    }

    private void HideCup(int inCupType)
    {
        // -1 means every type, and the method recurses once per type.
        if (inCupType == -1)
        {
            for (int i = 0; i < cups.Length; i++)
            {
                HideCup(i);
            }
        }
        else
        {
            for (int i = 0; i < cups[inCupType].cupColors.Length; i++)
            {
                cups[inCupType].cupColors[i].SetActive(false);
            }
        } 
    }

    private void ShowCup(int inCupType, int inColor)
    {
        cups[inCupType].cupColors[inColor].SetActive(true);
    }

    public Material GetCurrentCupMaterial()
    {
        // Returns null when the visible color object has no Renderer on itself or its children.
        Material cupMaterial = null;
        Renderer renderer = cups[cupType].cupColors[cupColorIndex].GetComponentInChildren<Renderer>();
        if (renderer)
        {
            cupMaterial = renderer.material;
        }

        return cupMaterial;
    }

}
