/*
 * Spawns five NPC avatars at fixed positions with random names and counts their spawn callbacks.
 * After the fifth callback it renames their GameObjects, hides their name bars and attaches fixed
 * accessory sets one at a time. The static NPCs list keeps creation order, so index 0 is the
 * leftmost NPC (x −6) and index 4 the rightmost (x 3.57). The greeting, animation and reaction
 * methods index that list directly, so MakeNPCs must run before any of them. TutorialManager calls
 * these methods at fixed steps of its sequence.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TutorialNPCManager : ManagedBehaviour
{
    /// <summary>
    /// Must equal the number of CreateAvatarNow calls in MakeNPCs; if fewer callbacks arrive,
    /// naming and equipping never start.
    /// </summary>
    const int NPCNUM = 5;
    public static List<AvatarBase> NPCs;
    /// <summary>
    /// Never reset, so once five callbacks have arrived, every later callback runs the finishing
    /// steps again.
    /// </summary>
    private int NPCSpawnCount;

    public void MakeNPCs()
    {
        // Each call replaces the static list, so indexes always refer to the latest batch.
        NPCs = new List<AvatarBase>();
        // 1
        string eyeID = "2";
        string name = AvatarNameUtils.GenerateRandomName();
        AvatarInfo info = AvatarInfo.CreateNPC(name, eyeID);
        // The avatar is added to the list at once, while its spawn callback arrives separately.
        // The first NPC faces 160° and the other four face 180°.
        NPCs.Add(AvatarManager.CreateAvatarNow("26605", info, new Vector3(-6f, 0.06f, -1.87f), Quaternion.Euler(0f, 160f, 0f), OnNPCSpawned));
        // 2
        eyeID = "2034";
        name = AvatarNameUtils.GenerateRandomName();
        info = AvatarInfo.CreateNPC(name, eyeID);
        NPCs.Add(AvatarManager.CreateAvatarNow("26605", info, new Vector3(-2.46f, 0.06f, -0.67f), Quaternion.Euler(0f, 180f, 0f), OnNPCSpawned));
        // 3
        eyeID = "2032";
        name = AvatarNameUtils.GenerateRandomName();
        info = AvatarInfo.CreateNPC(name, eyeID);
        NPCs.Add(AvatarManager.CreateAvatarNow("26605", info, new Vector3(-0.86f, 0.06f, -1.09f), Quaternion.Euler(0f, 180f, 0f), OnNPCSpawned));
        // 4
        eyeID = "2";
        name = AvatarNameUtils.GenerateRandomName();
        info = AvatarInfo.CreateNPC(name, eyeID);
        NPCs.Add(AvatarManager.CreateAvatarNow("26605", info, new Vector3(1.57f, 0.06f, -0.47f), Quaternion.Euler(0f, 180f, 0f), OnNPCSpawned));
        // 5
        eyeID = "2034";
        name = AvatarNameUtils.GenerateRandomName();
        info = AvatarInfo.CreateNPC(name, eyeID);
        NPCs.Add(AvatarManager.CreateAvatarNow("26605", info, new Vector3(3.57f, 0.06f, -1.87f), Quaternion.Euler(0f, 180f, 0f), OnNPCSpawned));
    }

    void OnNPCSpawned(AvatarInfo info)
    {
        NPCSpawnCount++;
        // Uses ≥ rather than ==, so counts above five also trigger the finishing steps.
        if (NPCSpawnCount >= NPCNUM)
            OnNPCsFinishedSpawning();
    }

    void OnNPCsFinishedSpawning()
    {
      // Naming and hiding name bars happen immediately; only equipping takes frames.
      NameNPCGameObjects();
      HideNameBars();
      StartCoroutine(EquipNPCs());

    }

    /// <summary>
    /// Each accessory is awaited before the next starts: NPC 0 gets three, NPC 1 five, NPC 2 three,
    /// NPC 3 three and NPC 4 two. Attachments on the current mesh are refreshed for all NPCs only
    /// after every attach has finished.
    /// </summary>
    IEnumerator EquipNPCs()
    {
        // NPC 0
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("18127"), NPCs[0]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17891"), NPCs[0]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17086"), NPCs[0]));
        // NPC 1
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17141"), NPCs[1]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("18871"), NPCs[1]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("1584"), NPCs[1]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("18877"), NPCs[1]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("18873"), NPCs[1]));
        // NPC 2
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17126"), NPCs[2]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("1605"), NPCs[2]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17143"), NPCs[2]));
        // NPC 3
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17133"), NPCs[3]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("1607"), NPCs[3]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17128"), NPCs[3]));
        // NPC 4
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("17131"), NPCs[4]));
        yield return StartCoroutine(GiveAccessory(ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID("1597"), NPCs[4]));
        // Update Avatars
        for (int i = 0; i < NPCs.Count; i ++)
        {
            NPCs[i].actor.UpdateAttachedAccessoriesForCurrentMesh();
        }
    }

    /// <summary>
    /// Always uses colour set index 0 and its first four colour IDs, so colorDefIDs needs at least
    /// one set with at least four entries. The attach runs on SYBEVAN and is awaited from there.
    /// </summary>
    private IEnumerator GiveAccessory(AvatarAccessoryDef accDef, AvatarBase avatar)
    {
        AvatarAccessoryInfo dummyInfo = new AvatarAccessoryInfo();
        dummyInfo.def = accDef;
        int rndColorIndex = 0;
        dummyInfo.color1DefID = accDef.colorDefIDs[rndColorIndex][0];
        dummyInfo.color2DefID = accDef.colorDefIDs[rndColorIndex][1];
        dummyInfo.color3DefID = accDef.colorDefIDs[rndColorIndex][2];
        dummyInfo.color4DefID = accDef.colorDefIDs[rndColorIndex][3];
        yield return SYBEVAN.instance.StartCoroutine(avatar.actor.AttachAccessoryWithInfo(dummyInfo));
    }

    private void HideNameBars()
    {
        for (int i = 0; i < NPCs.Count; i++)
        {
            NPCs[i].actorUI.DisableNameBar();
        }
    }

    private void NameNPCGameObjects()
    {
        for (int i = 0; i < NPCs.Count; i++)
        {
            // Gives the GameObjects the names "NPC 0" to "NPC 4" in list order.
            NPCs[i].gameObject.name = "NPC " + i;
        }
    }

    public void DoGreeting()
    {
        // NPCs 0 and 3 show localized chat bubbles under their own random names, while NPCs 1, 2
        // and 4 show emotes.
        NPCs[0].actorUI.ShowChatBubble(LocalizationChartData.GetString("18734"), NPCs[0].userInfo.GetUserName(true));      // 18734
        NPCs[1].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1558"));           // 1558
        NPCs[2].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1556"));           // 1556
        NPCs[3].actorUI.ShowChatBubble(LocalizationChartData.GetString("18731"), NPCs[3].userInfo.GetUserName(true));      // 18731
        NPCs[4].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1555"));           // 1555
    }

    public void DoAnimations()
    {
        // Plays each action def's animation by name; NPCs 1 and 2 play the same action.
        NPCs[0].PlayerAnimation(ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID("18720").animationName);
        NPCs[1].PlayerAnimation(ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID("1858").animationName);
        NPCs[2].PlayerAnimation(ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID("1858").animationName);
        NPCs[3].PlayerAnimation(ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID("1856").animationName);
        NPCs[4].PlayerAnimation(ChartDataObject<AvatarActionDef, AvatarActionChartData>.GetDefWithDefID("1857").animationName);
    }

    public void DoCustomizationReaction()
    {
        // Same split as DoGreeting, with different strings and emotes: bubbles for NPCs 0, 1 and
        // 3, emotes for NPCs 2 and 4.
        NPCs[0].actorUI.ShowChatBubble(LocalizationChartData.GetString("19709"),  NPCs[0].userInfo.GetUserName(true)); // 19709
        NPCs[1].actorUI.ShowChatBubble(LocalizationChartData.GetString("19713"),  NPCs[1].userInfo.GetUserName(true)); // 19713
        NPCs[2].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1556"));        // 1556
        NPCs[3].actorUI.ShowChatBubble(LocalizationChartData.GetString("19711"),  NPCs[3].userInfo.GetUserName(true));  // 19711
        NPCs[4].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1558"));        // 1558
    }

    public void DoCurrencyReaction()
    {
        // Run from OnCurrencyChecked just before the closing dialogue starts.
        NPCs[0].actorUI.ShowChatBubble(LocalizationChartData.GetString("19712"),  NPCs[0].userInfo.GetUserName(true)); // 19712
        NPCs[1].actorUI.ShowChatBubble(LocalizationChartData.GetString("19711"),  NPCs[1].userInfo.GetUserName(true)); // 19711
        NPCs[2].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1552"));       // 1552
        NPCs[3].actorUI.ShowChatBubble(LocalizationChartData.GetString("18729"),  NPCs[3].userInfo.GetUserName(true)); // 18729
        NPCs[4].actorUI.ShowEmote(ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.GetDefWithDefID("1555"));       // 1555
    }

}
