/*
 * MiniGameDef reads a minigame's localization IDs, level reference, variable names, player limits,
 * gem flag and fact IDs from its chart row. MiniGameChartData adds PVPList, built once from a
 * fixed list def of minigame IDs and limited to the minigames whose own def and referenced level
 * def can both be found.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MiniGameDef : BaseDef
{
    [Header("Localization")]
    public string localizedNameID;
    public string localizedHintID;
    public string localizedHowToPlayID;
    [Header("Level Ref")]
    public string levelRef;
    [Header("Variables")]
    public string gameCountVar;
    public string customVar1;
    public string customVar2;
    public int minPlayers;
    public int maxPlayers;
    public bool canWinGems;
    [Header("Facts")]
    public List<string> factsIDs = new List<string>();
    
    //------------------------------------------
    public override void LoadEntry()
    {
        base.LoadEntry();
        
        localizedNameID         = (string) LoadString("LocalizedName");
        localizedHintID         = (string)LoadString("LocalizedHintRef");
        localizedHowToPlayID          = (string)LoadString("LocalizedHowToPlayRef");
        levelRef                = (string) LoadString("LevelRef");
        factsIDs                = (List<string>) LoadStringList("FactRef");
        gameCountVar            = (string) LoadString("GameCountVar");
        customVar1              = (string) LoadString("Custom1Var");
        customVar2              = (string) LoadString("Custom2Var");
        minPlayers              = (int) LoadInt("MinPlayers");
        maxPlayers              = (int) LoadInt("MaxPlayers");
        canWinGems              = (bool) LoadBool("CanWinGems");
    }
}

public class MiniGameChartData : ChartDataObject<MiniGameDef, MiniGameChartData>
{
    //------------------------------------------
    [System.NonSerialized]
    private List<MiniGameDef> _pvpList;
    public List<MiniGameDef> PVPList
    {
        get
        {
            // Built on first read and cached; the backing field is not serialized, so it starts
            // empty again after deserialization.
            if (_pvpList == null)
            {
                _pvpList = new List<MiniGameDef>();
                ListDef pvpMinigames = ListChartData.GetDefWithDefID("22007");
                // If the list def is missing on first read, an empty list is cached and never
                // rebuilt.
                if (pvpMinigames != null)
                {
                    foreach (string minigameID in pvpMinigames.refs)
                    {
                        MiniGameDef miniGameDef = GetDefWithDefID(minigameID);
                        // Entries whose minigame def or level def cannot be found are skipped, and
                        // the rest keep the list's order.
                        if (miniGameDef != null && LevelChartData.GetDefWithDefID(miniGameDef.levelRef) != null)
                        {
                            _pvpList.Add(miniGameDef);
                        }
                    }
                }
            }
            return _pvpList;
        }
    }
}
