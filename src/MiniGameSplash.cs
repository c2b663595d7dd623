/*
 * Marks a minigame entry point in a level. At start it hides the not-available objects, waits for
 * the HUD, and resolves the minigame's level definition. If that definition is missing, it
 * deactivates itself and enables the not-available objects. Otherwise it registers with the HUD
 * together with its activation distance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class MiniGameSplash : ManagedBehaviour
{
    [RootSelector("MiniGame ID", "MiniGameChartData", false, false)]
    public string miniGameID = "PillBugs"; //The ChartDataDef ID for this minigame

    public Transform returnSpawnPoint;

    public GameObject[] activeWhenNotAvailable;

    /// <summary>
    /// Passed unchanged to UI_HUD.ExternalMiniGames.
    /// </summary>
    public float activationDistanace = 15f;

    public override void MStart()
    {
        base.MStart();

        SetNotAvailable(false);
        StartCoroutine(RegisterWithHUD());
    }

	/// <summary>
	/// Editor-only marker: a magenta wire sphere of radius 0.5 at this object's position.
	/// </summary>
	void OnDrawGizmos()
	{
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(gameObject.transform.position, 0.5f);
	}

    IEnumerator RegisterWithHUD()
    {
        // Polls once per frame until the HUD instance exists, since registration needs it.
        while (UI_HUD.instance == null)
        {
            yield return null;
        }

        MiniGameDef def = ChartDataObject<MiniGameDef, MiniGameChartData >.GetDefWithDefID(miniGameID);
        LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(def.levelRef);

        SharedUtils.SetActive(gameObject, levelDef != null);

        if(levelDef == null)
        {
            SetNotAvailable(true);
            yield break;
        }

        UI_HUD.instance.ExternalMiniGames(this, activationDistanace);

    }

    void SetNotAvailable(bool inActive)
    {
        if (activeWhenNotAvailable != null)
        {
            for (int i = 0; i < activeWhenNotAvailable.Length; i++)
            {
                SharedUtils.SetActive(activeWhenNotAvailable[i], inActive);
            }
        }
    }

}
