/*
 * Offline window that lists mini games or facts and checks whether a connection is back. The menu
 * buttons only set _desiredMenu, and MUpdate rebuilds the grid from the matching chart data when
 * that differs from _currentMenu. MUpdate also shows the group for the current menu. While the
 * window is open, a coroutine polls the web API, waiting three seconds after each reply. The
 * result enables the reconnect button and decides whether Reconnect opens avatar creation.
 */
using UnityEngine;
using System.Collections;
using FENSANOR.NGUI;
using System.Collections.Generic;
using System;

public class UI_Window_OfflineMode : UIWindow
{
    public enum OfflineModeMenu
    {
        None,
        Games,
        Videos,
        Facts
    }
    /// <summary>
    /// Starting from None with Games desired makes the first MUpdate build the games list.
    /// </summary>
    OfflineModeMenu _currentMenu = OfflineModeMenu.None;
    OfflineModeMenu _desiredMenu = OfflineModeMenu.Games;

    public GameObject groupGames;
    public GameObject groupVideos;
    public GameObject groupFacts;

    public Texture textureMiniGame;
    public Texture textureFact;

    public UIButton buttonReconnect;

    public UILabel labelCurrentMenu;

    public UIGrid grid;
    public UIScrollView scroll;

    public UI_Btn_OfflineModeItem offlineModeButtonPrefab;

    [RootSelector("Def Games", "LocalizationChartData")]
    public string sGames;

    [RootSelector("Def Video", "LocalizationChartData")]
    public string sVideos;

    [RootSelector("Def Facts", "LocalizationChartData")]
    public string sFacts;

    private static UI_Window_OfflineMode _instance = null;
    public static UI_Window_OfflineMode instance
    {
		get{return _instance;}
    }

    public override void MOnEnable()
    {
        base.MOnEnable();
        _instance = this;
    }

    public override void MOnDisable()
    {
        base.MOnDisable();
        _instance = null;
    }

    public override void MUpdate()
    {
        base.MUpdate();

        // Driven by _currentMenu, so the groups switch in the same frame the rebuild finishes;
        // None shows no group.
        SharedUtils.SetActiveUI(groupGames, _currentMenu == OfflineModeMenu.Games);
        SharedUtils.SetActiveUI(groupVideos, _currentMenu == OfflineModeMenu.Videos);
        SharedUtils.SetActiveUI(groupFacts, _currentMenu == OfflineModeMenu.Facts);

        buttonReconnect.enabled = _internetEnabled; 

        // Rebuild: old items are cleared, one button per chart def is created under the grid, then
        // the grid is repositioned. The menu is then marked current, so this runs once per change.
        if(_currentMenu != _desiredMenu)
        {
            scroll.ResetPosition();
            ClearGrid();
            switch(_desiredMenu)
            {
                case OfflineModeMenu.Facts:
                    labelCurrentMenu.text = LocalizationChartData.GetString(sFacts);
                    for (int i = 0; i < FactsChartData.instance.defList.Count; ++i)
                    {
                        FactsDef def = FactsChartData.instance.defList[i];
                        UI_Btn_OfflineModeItem newButton = (UI_Btn_OfflineModeItem)SharedUtils.Instance(offlineModeButtonPrefab);
                        newButton.transform.parent = grid.transform;
                        newButton.transform.localScale = SharedUtils.One;
                        newButton.Setup(def, _desiredMenu); 
                    }
                    break;
                case OfflineModeMenu.Games:
                    labelCurrentMenu.text = LocalizationChartData.GetString(sGames);
                    for (int i = 0; i < MiniGameChartData.instance.defList.Count; ++i)
                    {
                        MiniGameDef def = MiniGameChartData.instance.defList[i];
                        UI_Btn_OfflineModeItem newButton = (UI_Btn_OfflineModeItem)SharedUtils.Instance(offlineModeButtonPrefab);
                        newButton.transform.parent = grid.transform;
                        newButton.transform.localScale = SharedUtils.One;
                        newButton.Setup(def, _desiredMenu);
                    }
                    break;
            }
            grid.repositionNow = true;
            scroll.ResetPosition();
            _currentMenu = _desiredMenu;            
        }
    }

    float _internetPingTimer = 0f;
    /// <summary>
    /// Seconds waited after each finished request, so the real polling period is the request time
    /// plus this.
    /// </summary>
    float _internetPingTime = 3f;
    bool _internetEnabled = false;
    Coroutine _pingRoutine = null;

    protected override void OnOpen() {
        base.OnOpen();
        // ResetScrollView is invoked by name 0.1 s after opening.
        Invoke("ResetScrollView", 0.1f);

        // The coroutine runs on SYBEVAN.instance, so the handle is kept for OnClose to stop it.
        // The loop has no exit of its own.
        _pingRoutine = SYBEVAN.instance.StartCoroutine(PingInternetForever());
    }

    protected override void OnClose() {
        base.OnClose();
        if (_pingRoutine != null) {
            SYBEVAN.instance.StopCoroutine(_pingRoutine);
            _pingRoutine = null;
        }
    }

    IEnumerator PingInternetForever() {

        while(true) {
            // Pings the web API that the WEB_API_URL setting names rather than a fixed outside address.
            WWW www = new WWW(NetworkManager.ServerEnvironment.webAPIURL + "available_game_servers/" + NetworkManager.WebRegion);

            yield return www;
            // Any request error, whether network or server, counts as offline; an empty error
            // counts as online.
            _internetEnabled = String.IsNullOrEmpty(www.error);

            yield return new WaitForSeconds(_internetPingTime);
        }
    }

    void ClearGrid()
    {
        for(var i = 0; i < grid.transform.childCount; ++i)
        {
            Transform child = grid.transform.GetChild(i);
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // the loop and every child is visited.
            Destroy(child.gameObject);
        }
    }

    //Button CLICKED
    public void BtnClicked_Games()
    {
        _desiredMenu = OfflineModeMenu.Games;
    }
    public void BtnClicked_Videos()
    {
        _desiredMenu = OfflineModeMenu.Videos;
    }
    public void BtnClicked_Facts()
    {
        _desiredMenu = OfflineModeMenu.Facts;
    }
    /// <summary>
    /// The window closes either way; avatar creation opens only if the most recent ping succeeded.
    /// </summary>
    public void BtnClicked_Reconnect()
    {
        Dbg.LogWarning("BtnClicked_Reconnect");
        if(_internetEnabled) {
            WindowManager.OpenWindow("UI_Window_AvatarCreate", null);
        }
        Close(true, false);
    }
    /// <summary>
    /// Opens avatar creation without checking the ping result.
    /// </summary>
    public void BtnClicked_ConnectToFakeServer()
    {
        Dbg.LogWarning("BtnClicked_ConnectToFakeServer");
        WindowManager.OpenWindow("UI_Window_AvatarCreate", null);
        Close(true, false);
    }

    void ResetScrollView()
    {
        scroll.ResetPosition();
    }
}
