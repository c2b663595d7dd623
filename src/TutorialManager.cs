/*
 * Runs a scripted first-play sequence with a guide avatar named Peck and five NPCs. On awake it
 * spawns the NPCs and Peck, waits for the HUD and for any loading window to finish, then runs the
 * intro, follow and meeting steps in turn as coroutines on SYBEVAN. After that, UI and scene
 * callbacks move the sequence forward: avatar button, next button, exit customization, emote,
 * reward menu closed and currency checked. DoTutorialDialogue plays each dialogue list, and an
 * idle line can repeat every 10 seconds until the player acts. A "Network.rj.requested" message
 * ends everything by setting tutorialEnded, writing user vars and stopping coroutines and audio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialManager : ManagedBehaviour
{
    /// <summary>
    /// Set in MAwake so that coroutines run on SYBEVAN can reach this scene's fields; the last instance
    /// to awake wins.
    /// </summary>
    public static TutorialManager instance = null;

    public TutorialNPCManager npcManager;
    public Transform peckSpawnPoint;
    public PeckFootprints bridgePath;
    public PeckFootprints jamaaPath;
    public GameObject bridgeBlocker;
    public GameObject gateBlocker;
    public GameObject gateLeaves;
    public GameObject jamaaGate;
    public ParticleSystem confetti;

    public TutorialUIManager uiManager;
    public TutorialChest chest; 

    private Peck peck;
    public static AvatarBase avatarPeck;

    public List<DialogueItem> welcomeDialogue;
    public List<DialogueItem> preCustomizeDialogue;
    public List<DialogueItem> customizeDialogue;
    public List<DialogueItem> respondToCustomizationDialogue;
    public List<DialogueItem> respondToEmoteDialogue;
    public List<DialogueItem> gemCountDialogue;
    public List<DialogueItem> tutorialEndDialogue;

    /// <summary>
    /// Index into customizeDialogue; it starts at 0 and each OnNextBtnPressed raises it by one with
    /// no upper bound.
    /// </summary>
    private int customizeCounter;
    /// <summary>
    /// Holds the latest non-final customization chat, so the next press can stop it before starting
    /// another and lines do not overlap.
    /// </summary>
    private Coroutine UIDialogueRoutine;
    /// <summary>
    /// This routine runs on SYBEVAN, so it can only be stopped through
    /// SYBEVAN.instance.StopCoroutine, which is what StopRepeatingDialogue does.
    /// </summary>
    private Coroutine RepeatDialogueRoutine;
    private RuntimeAudioObject RepeatAudioObject;
    /// <summary>
    /// Audio of the line DoTutorialDialogue played most recently, kept so OnPlayerEmote can cut it
    /// off.
    /// </summary>
    private RuntimeAudioObject PeckAudioObject;

    /// <summary>
    /// Set only by OnTutorialCompleted and read by DoTutorialDialogue before each line.
    /// </summary>
    private bool tutorialEnded = false;

    public override void MAwake()
    {
        base.MAwake();
        instance = this;
        // OnTutorialCompleted removes this listener, so the message ends the tutorial at most once
        // per listener added.
        MessageDispatcher.AddListener("Network.rj.requested", OnTutorialCompleted);
        // Started on this behaviour, so StopAllCoroutines here ends StartTutorial itself but not
        // the steps it has handed to SYBEVAN.
        StartCoroutine(StartTutorial());
    }

    private IEnumerator StartTutorial()
    {
        // Make NPCs
        npcManager.MakeNPCs();

        // Make Peck
        peck = makePeck();

        // Show Some UI
        uiManager.Initialize();
        LocalSaveManager.SetBool("InTutorial", true, true, true);
        // Polls once per frame until the HUD exists and the loading window is neither opening,
        // open, loading nor closing; when no loading window exists, only the HUD check applies.
        while (UI_HUD.instance == null || (UI_Window_Loading.instance != null && (UI_Window_Loading.instance.IsOpen || UI_Window_Loading.instance.IsClosing || UI_Window_Loading.instance.isLoading || UI_Window_Loading.instance.IsOpening))) {
            yield return null;
        }
        if (AnalyticsManager.instance != null)
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22076");
            AnalyticsManager.instance.AJEvent(def);
        }
        uiManager.ShowSkipBtn(true);
 
        // These steps run on SYBEVAN rather than on this behaviour, so StopAllCoroutines in
        // OnTutorialCompleted does not stop them; tutorialEnded is what halts their dialogue.
        yield return SYBEVAN.instance.StartCoroutine(instance.DoIntro());
        yield return SYBEVAN.instance.StartCoroutine(instance.DoFollowPeck());
        yield return SYBEVAN.instance.StartCoroutine(instance.DoMeetPeck());
    }

    private Peck makePeck()
    {
        // The avatar is created at once at the spawn point; the creation callback only logs. Its
        // GameObject then gets a Peck component, which is what the dialogue and walking calls use,
        // while the static avatarPeck keeps the avatar for the distance check in DoFollowPeck.
        AvatarInfo info = AvatarInfo.CreateNPC("Peck", "19752");
        avatarPeck = AvatarManager.CreateAvatarNow("22197", info, peckSpawnPoint.position, peckSpawnPoint.rotation, (OnPeckCreated) => { Dbg.Log("Peck Tutorial Avatar Created."); });
        Peck peck = avatarPeck.gameObject.AddComponent<Peck>();
        peck.name = "Peck";
        return peck;
    }

    /// <summary>
    /// Chains the same three steps that end StartTutorial, without the NPC, UI and loading setup.
    /// </summary>
    private IEnumerator DoTutorial()
    {
        yield return SYBEVAN.instance.StartCoroutine(instance.DoIntro());
        yield return SYBEVAN.instance.StartCoroutine(instance.DoFollowPeck());
        yield return SYBEVAN.instance.StartCoroutine(instance.DoMeetPeck());
    }

    private IEnumerator DoIntro()
    {
        // Make Peck appear
        peck.Appear();
        // Leaves 1.5 seconds between Peck appearing and the welcome dialogue.
        yield return new WaitForSeconds(1.5f);
        yield return SYBEVAN.instance.StartCoroutine(DoTutorialDialogue(welcomeDialogue));
    }

    private IEnumerator DoFollowPeck()
    {
        uiManager.StartPeckTracker(peck);

        // Shows the footprint path and removes the bridge blocker so the player can follow;
        // DoMeetPeck later turns the blocker back on.
        SharedUtils.SetActive(instance.bridgePath.gameObject, true);
        SharedUtils.SetActive(instance.bridgeBlocker, false);
        yield return null;
        // Trigger Peck's Behaviour
        peck.WalkToPosition(new Vector3(0f, 0f, -5f));
        
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22056");
            AnalyticsManager.instance.AJEvent(def);
        }
        // Waits until Peck stops walking, then turns Peck to face the player.
        while(peck.IsMoving()) {
            yield return null;
        }
        peck.TogglePlayerLookat(true);

        // Ends once the local avatar is within 6 units of Peck; if either avatar is missing, it
        // ends at once.
        while(Avatar_Local.instance != null && avatarPeck != null && Vector3.Distance(Avatar_Local.instance.gameObject.transform.position, avatarPeck.transform.position) > 6f) {
            yield return null;
        }
    }

    public void OnPlayerCrossedBridge()
    {
        // Uses the NPCs by index, so MakeNPCs must have run first.
        npcManager.DoAnimations();
        npcManager.DoGreeting();
    }

    private IEnumerator DoMeetPeck()
    {
        bridgePath.FadeSteps();
        confetti.Play();
        // Turns the blocker back on after the player has crossed, closing the bridge again.
        SharedUtils.SetActive(bridgeBlocker, true);
        
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22059");
            AnalyticsManager.instance.AJEvent(def);
        }
        yield return new WaitForSeconds(0.5f);

        yield return SYBEVAN.instance.StartCoroutine(DoTutorialDialogue(preCustomizeDialogue));
        // After a 10 second wait, the last pre-customize line repeats every 10 seconds until
        // OnAvatarBtnPressed stops it.
        RepeatDialogueRoutine = SYBEVAN.instance.StartCoroutine(RepeatDialogue(preCustomizeDialogue.Last(), 10f));
        uiManager.EnableAvatarBtn();
    }

    public void OnAvatarBtnPressed()
    {
        StopRepeatingDialogue();
        uiManager.PrepareCustomizationMenu();
    }

    public void OnNextBtnPressed()
    {
        if (UIDialogueRoutine != null)
            StopCoroutine(UIDialogueRoutine);
        // Example with four customize lines: presses at counter 0, 1 and 2 play tracked chats, and
        // the press at counter 3 plays the last line with the extra flag and does not store it, so
        // no later press can stop it. Presses at counter 4 and above play nothing. Counter 1 also
        // opens the eye tab and counter 2 the fur tab.
        if (customizeCounter == customizeDialogue.Count - 1)
            StartCoroutine(uiManager.DoPeckUIChat(customizeDialogue[customizeCounter], true));
        else if (customizeCounter <= customizeDialogue.Count - 2)
            UIDialogueRoutine = StartCoroutine(uiManager.DoPeckUIChat(customizeDialogue[customizeCounter]));

        switch (customizeCounter)
        {
                    case 1:
                        StartCoroutine(uiManager.OpenEyeTab());
                        break;
                    case 2:
                        StartCoroutine(uiManager.OpenFurTab());
                        break;
                    default:
                        break;
        }
        customizeCounter++;
    }

    public void OnExitCustomization()
    {
        // The skip button is withdrawn once customization has been exited.
        uiManager.ShowSkipBtn(false);
        uiManager.HideFocusElements();
        uiManager.HideMenuPeck();
        uiManager.DisableAvatarBtn();
        StartCoroutine(DoRespondToCustomization());
    }

    private IEnumerator DoRespondToCustomization()
    {
        // NPCs react after a 1 second pause, and Peck speaks 1 second after that.
        yield return new WaitForSeconds(1f);
        npcManager.DoCustomizationReaction();
        yield return new WaitForSeconds(1f);

        // The end action runs just before the last line starts, so the idle repeat timer and the
        // emote button begin as that line plays, and the first replay comes 10 seconds later.
        yield return SYBEVAN.instance.StartCoroutine(DoTutorialDialogue(respondToCustomizationDialogue, ()=>
        {   
            RepeatDialogueRoutine = SYBEVAN.instance.StartCoroutine(RepeatDialogue(respondToCustomizationDialogue.Last(), 10f));
            uiManager.EnableEmoteBtn();
            if (AnalyticsManager.instance != null) 
            { 
                AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22073");
                AnalyticsManager.instance.AJEvent(def);
            }
        }));
    }

    public void OnPlayerEmote(AvatarEmoteDef emoteDef)
    {
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22062");
            AnalyticsManager.instance.AJEvent(def);
        }
        // Cuts off any line Peck is speaking and any idle repeat, so the emote response starts
        // without overlapping audio.
        if (PeckAudioObject != null)
            PeckAudioObject.Stop();
        StopRepeatingDialogue();
        uiManager.DisableEmoteBtn();
        uiManager.HideFocusElements();
        StartCoroutine(DoRespondToEmote());
        
    }

    private IEnumerator DoRespondToEmote()
    {
        yield return new WaitForSeconds(1f);

        yield return SYBEVAN.instance.StartCoroutine(DoTutorialDialogue(respondToEmoteDialogue, ()=>
        {   
            // The chest appears as the final emote-response line begins; the reward flow then
            // continues in OnRewardMenuClosed.
            StartCoroutine(chest.Appear());
            if (AnalyticsManager.instance != null) 
            { 
                AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22071");
                AnalyticsManager.instance.AJEvent(def);
            }
        }));
    }

    public void OnRewardMenuClosed(UIWindow window)
    {
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22069");
            AnalyticsManager.instance.AJEvent(def);
        }
        StartCoroutine(DoGemCount());
    }

    private IEnumerator DoGemCount()
    {
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22072");
            AnalyticsManager.instance.AJEvent(analyticsDef);
        }
        yield return SYBEVAN.instance.StartCoroutine(DoTutorialDialogue(gemCountDialogue, ()=>
        {   
            // The currency button becomes usable as the last gem line begins; pressing it leads to
            // OnCurrencyChecked.
            uiManager.EnableCurrencyBtn();
        }));
    }

    public void OnCurrencyChecked()
    {
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22058");
            AnalyticsManager.instance.AJEvent(analyticsDef);
        }
        uiManager.DisableCurrencyBtn();
        uiManager.HideFocusElements();
        npcManager.DoCurrencyReaction();
        StartCoroutine(DoTutorialEnding());
    }

    private IEnumerator DoTutorialEnding()
    {
        // Once the closing dialogue is done, the path is shown, the leaves and blocker are hidden
        // and the gate is shown. Peck then walks to a fixed point one frame later.
        yield return SYBEVAN.instance.StartCoroutine(DoTutorialDialogue(tutorialEndDialogue));
        jamaaPath.gameObject.SetActive(true);
        gateLeaves.SetActive(false);
        gateBlocker.SetActive(false);
        jamaaGate.SetActive(true);
        yield return null;
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22063");
            AnalyticsManager.instance.AJEvent(def);
        }
        // Peck runs off
        peck.WalkToPosition(new Vector3(24f, 0.64f, 7.13f));
    }

    /// <summary>
    /// Plays each line in order. For every line it checks tutorialEnded, runs endAction if the line
    /// is the last, starts Peck's chat, and sends the line's analytics event when its ID is
    /// non-empty. It then waits for one play of the audio, or 4 seconds if there is no audio
    /// object, and then waits postDelay. Example: three lines with postDelay 0.5 and no audio take
    /// about 3 × 4.5 = 13.5 seconds. An empty list returns at once without running endAction.
    /// </summary>
    private IEnumerator DoTutorialDialogue(List<DialogueItem> dialogues, Action endAction = null)
    {
        foreach (var d in dialogues)
        {
            // Checked only between lines, so a line that is already waiting finishes its wait
            // before the loop stops.
            if (tutorialEnded) break;

            Dbg.Log("Doing Peck Chat");
            // This is a reference comparison, so if the same DialogueItem instance appears more
            // than once in the list, endAction runs at each occurrence.
            if (d == dialogues.Last() && endAction != null)
                endAction();
            PeckAudioObject = peck.DoChat(d.textID, d.audioID);
            if (d.analyticsID != null && d.analyticsID != string.Empty && AnalyticsManager.instance != null)
            {
                AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID(d.analyticsID);
                AnalyticsManager.instance.AJEvent(analyticsDef);
            }
            if (PeckAudioObject != null)
                yield return SYBEVAN.instance.StartCoroutine(PeckAudioObject.WaitForOnePlay());
            else
                yield return new WaitForSeconds(4f);
            yield return new WaitForSeconds(d.postDelay);
        }
    }

    /// <summary>
    /// Waits one interval, then loops without end: chat, wait for one play, wait another interval.
    /// It never reads tutorialEnded and ends only when its coroutine is stopped.
    /// </summary>
    private IEnumerator RepeatDialogue(DialogueItem dialogue, float interval)
    {
      yield return new WaitForSeconds(interval);
      while (true)
      {
          RepeatAudioObject = peck.DoChat(dialogue.textID, dialogue.audioID);
          yield return SYBEVAN.instance.StartCoroutine(RepeatAudioObject.WaitForOnePlay());
          yield return new WaitForSeconds(interval);
      }
    }
    private void StopRepeatingDialogue()
    {
        if (RepeatDialogueRoutine != null)
        {
            Dbg.Log("stopping repeating dialogue");
            SYBEVAN.instance.StopCoroutine(RepeatDialogueRoutine);
        }
        // Also stops a repeat that is already playing, not just future ones.
        if (RepeatAudioObject != null)
            RepeatAudioObject.Stop();
    }

    public void SkipTutorial()
    {
        // Requests the room for level def "1446" and then sends the skip analytics event.
        RoomXtHandler.RequestJoinRoom(ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID("1446"), false);
        if (AnalyticsManager.instance != null) 
        { 
            AnalyticsDef def = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("22077");
            AnalyticsManager.instance.AJEvent(def);
        }
    }

    void OnTutorialCompleted(IMessage message)
    {
        // Set first so that dialogue loops running on SYBEVAN, which the stops below do not reach,
        // exit at their next line.
        tutorialEnded = true;
        // Both user vars are set to 1 before any cleanup.
        UserVarHandler.SetUserVar("19813", 1, true);
        UserVarHandler.SetUserVar("27872", 1, true);
        uiManager.CleanupUI();
        // Stops the coroutines on this behaviour, on Peck and on the UI manager, then kills all
        // active audio; work started on SYBEVAN is left to the tutorialEnded check.
        StopAllCoroutines();
        peck.StopAllCoroutines();
        uiManager.StopAllCoroutines();
        Dbg.Log("All coroutines have been stopped");
        AudioManager.instance.KillAllActiveAudioObjects();
        MessageDispatcher.RemoveListener("Network.rj.requested", OnTutorialCompleted);
    }

    /// <summary>
    /// Editor helper: draws a translucent cyan sphere of radius 0.3 at the spawn point and a blue
    /// line one unit along its forward direction.
    /// </summary>
    void OnDrawGizmos()
    {
        if (peckSpawnPoint != null)
        {
            var col = Color.cyan;
            col.a = 0.4f;
            Gizmos.color = col;
            Gizmos.DrawSphere(peckSpawnPoint.position, 0.3f);
            col = Color.blue;
            col.a = 0.2f;
            Gizmos.color = col;
            Gizmos.DrawLine(peckSpawnPoint.position, peckSpawnPoint.position + peckSpawnPoint.forward);
        }
    }
}

/// <summary>
/// One line of Peck dialogue. textID and audioID go to DoChat, postDelay is the number of seconds
/// to wait after the line, and a null or empty analyticsID sends no event.
/// </summary>
[Serializable]
public class DialogueItem
{
  [RootSelector("Text", "LocalizationChartData")] public string textID;
  [RootSelector("Audio", "AudioChartData")] public string audioID;
  public float postDelay = 0f;
  [RootSelector("Analytics", "AnalyticsChartData")] public string analyticsID;
}
