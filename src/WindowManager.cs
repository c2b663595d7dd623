/*
 * Keeps a name-keyed registry of UI windows and opens, closes and toggles them, loading any
 * unregistered window from asset bundles under UI/Windows/. Init is a coroutine that preloads
 * shared atlases, a logo texture and fonts, registers every UIWindow under the scene's UI Root,
 * and caches four prefabs. Each bundled window is parented to, or handed to, a window stack chosen
 * by its stack type, then registered along with its child windows. Popups pass through a single
 * queue: while one is shown or downloading, further requests are stored and replayed one at a time
 * as each popup's close-complete event fires.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

public class WindowManager : SingletonManagerBase<WindowManager>
{
  private GameObject _inventoryItemPrefab;
  private GameObject _uiActorPrefab;
  private GameObject _uiActorLoadingPrefab;
  private GameObject _uiBtnIAPPrefab;
  /// <summary>
  /// Created only in Init, and only when a UI Root object exists. AddWindow reads it through the
  /// singleton, so it must exist before any window is registered.
  /// </summary>
  public List<UIWindow> _windowList;

  private static int _windowCloseCount;

  /// <summary>
  /// Names of windows whose OpenBundledWindow coroutine is in progress; a second request for the
  /// same name is rejected until the first one finishes.
  /// </summary>
  private static List<string> _openingWindows = new List<string>();

  /// <summary>
  /// Popups opened by ShowPopup whose close-complete event has not fired yet; the queue advances
  /// only when this drops back to 0.
  /// </summary>
  private static int _currentOpenPopupCount = 0;

  public GameObject inventoryItemPrefab => _inventoryItemPrefab;

  public GameObject uiActorPrefab => _uiActorPrefab;

  public GameObject uiActorLoadingPrefab => _uiActorLoadingPrefab;

  public GameObject uiBtnIAPPrefab => _uiBtnIAPPrefab;

  public override IEnumerator Init()
  {
    // The atlases, logo and fonts are loaded one after another into reused locals and are only
    // checked for null, so a missing asset is logged and Init carries on.
    GameObject atlas = null;
    Texture texture = null;

    string path = "UI/Global_Atlas_HUD";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { atlas = loadedAsset; }));
    if (atlas == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    path = "UI/Global_Atlas_Shared";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { atlas = loadedAsset; }));
    if (atlas == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    path = "UI/Global_Atlas_Shared_2";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { atlas = loadedAsset; }));
    if (atlas == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    path = "UI/Global_Shared_Logo_LQ";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<Texture>(path, (loadedAsset) => { texture = loadedAsset; }));
    if (texture == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    Font font = null;
    path = "UI/Global_Font_1";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<Font>(path, (loadedAsset) => { font = loadedAsset; }));
    if (font == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    path = "UI/Global_Font_2";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<Font>(path, (loadedAsset) => { font = loadedAsset; }));
    if (font == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    path = "UI/Global_Font_3";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<Font>(path, (loadedAsset) => { font = loadedAsset; }));
    if (font == null)
    {
      Dbg.LogError(path + " is NULL");
    }

    // The true argument includes inactive windows, so every UIWindow under UI Root is registered.
    // Only those marked OpenOnStart are activated.
    GameObject root = GameObject.Find("/UI Root");
    if (root)
    {
      UIWindow[] windows = root.GetComponentsInChildren<UIWindow>(true);
      _windowList = new List<UIWindow>();
      for (int i = 0; i < windows.Length; i++)
      {
        if (windows[i].OpenOnStart)
        {
          SharedUtils.SetActiveUI(windows[i].gameObject, true);
        }

        AddWindow(windows[i]);
      }
    }

    // The four prefabs are stored without a null check; if a load fails, its field stays null and
    // the matching accessor returns null.
    path = "UI/Windows/UI_Actor_Loading";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { _uiActorLoadingPrefab = loadedAsset; }));

    path = "UI/Windows/UI_Inventory_Item";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { _inventoryItemPrefab = loadedAsset; }));

    path = "UI/Windows/UI_Actor";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { _uiActorPrefab = loadedAsset; }));

    path = "UI/Windows/UI_Btn_IAP";
    yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .LoadBundledAssetAtPath<GameObject>(path, (loadedAsset) => { _uiBtnIAPPrefab = loadedAsset; }));

    yield break;
  }

  public static void WindowClosed()
  {
    _windowCloseCount++;
    if (_windowCloseCount >= 1)
    {
      _windowCloseCount = 0;
    }
  }

  /**
     * ACCESSORS
     */
  private static Dictionary<string, UIWindow> mWindows = new Dictionary<string, UIWindow>();
  /// <summary>
  /// Popup requests made while another popup is showing or downloading; OnPopupClosed replays them
  /// first-in, first-out.
  /// </summary>
  private static Queue<QueuedPopup> mQueuedPopups = new Queue<QueuedPopup>();

  public static IEnumerable<UIWindow> Windows
  {
    get { return mWindows.Values; }
  }

  public static void AddWindow(UIWindow window)
  {
    // Keys by window.name, so a second window with the same name replaces the first in the lookup
    // while both stay in _windowList.
    if (SingletonManagerBase<WindowManager>.instance.debugVerbose)
    {
      Dbg.Log("Register Window: " + window.name, window);
    }

    if (!SingletonManagerBase<WindowManager>.instance._windowList.Contains(window))
    {
      SingletonManagerBase<WindowManager>.instance._windowList.Add(window);
    }

    mWindows[window.name] = window;
  }

  public static void RemoveWindow(UIWindow window)
  {
    RemoveWindow(window.name);
  }

  public static void RemoveWindow(string id)
  {
    // Removes only the name lookup; the window stays in _windowList.
    mWindows.Remove(id);
  }

  public static UIWindow GetWindow(string id)
  {
    UIWindow window;
    mWindows.TryGetValue(id, out window);
    return window;
  }

  public static UIWindow OpenWindow(string id, System.Action<UIWindow> inResultCallback = null)
  {
    // A registered window opens at once and its callback runs synchronously. Otherwise the window
    // is loaded in a coroutine, null is returned, and the callback runs later if the load
    // succeeds.
    UIWindow window = GetWindow(id);

    if (window)
    {
      window.Open();
      if (inResultCallback != null)
      {
        inResultCallback(window);
      }
    }
    else
    {
      SYBEVAN.instance.StartCoroutine(OpenBundledWindow(id, inResultCallback));
    }

    return window;
  }

  public static IEnumerator OpenBundledWindow(string inWindowName, System.Action<UIWindow> inResultCallback = null)
  {
    //is this window already being opened?
    if (_openingWindows.Contains(inWindowName))
    {
      Dbg.LogError("Window already opening: " + inWindowName);
      yield break;
    }
    else
    {
      _openingWindows.Add(inWindowName);
    }

    Dbg.Log("Added opening window: " + inWindowName);

    // The input blocker is opened only if it is neither open nor opening, and it stays up while
    // the window downloads.
    UIWindow blockerWindow = GetWindow("UI_Window_InputBlocker");
    if (blockerWindow != null && !blockerWindow.IsOpen && !blockerWindow.IsOpening)
    {
      blockerWindow.Open(true);
    }

    UIWindow window = null;
    yield return CoreBase<Core>.instance.StartCoroutine(LoadBundledWindow(inWindowName, (loadedWindow) =>
    {
      window = loadedWindow;
    }));
    Dbg.Log("Bundled Window Downloaded: " + inWindowName);

    // On a failed load the caller's callback is not called.
    if (window == null)
    {
      Dbg.LogError("Window is NULL: " + inWindowName);
    }
    else
    {
      // The instance is activated and flagged before the callback, so the callback receives an
      // active window.
      SharedUtils.SetActiveUI(window.gameObject, true);
      window.OpenOnStart = true;
      window.DestroyOnClose = true;
      if (inResultCallback != null)
      {
        inResultCallback(window);
      }
    }

    // The blocker is closed whether or not the load succeeded, and the name is freed so the window
    // can be requested again.
    if (blockerWindow != null)
    {
      blockerWindow.Close(true, false);
    }

    if (_openingWindows.Contains(inWindowName))
    {
      _openingWindows.Remove(inWindowName);
    }
  }


  public static IEnumerator
    LoadBundledWindow(string inWindowName, System.Action<UIWindow> inResultCallback = null)
  {
    // Checks the singleton for null before reading debugVerbose, so a load started before the
    // manager exists only skips the log.
    if (SingletonManagerBase<WindowManager>.instance != null &&
        SingletonManagerBase<WindowManager>.instance.debugVerbose)
    {
      Dbg.Log("Loading bundled window: " + inWindowName);
    }

    UIWindow cWindowComponent = null;
    GameObject cWindowObj = null;

    if (CoreBase<Core>.instance == null)
    {
      Dbg.LogError("Core is NULL!");
      yield break;
    }

    // The asset path is UI/Windows/ plus the name; for example, UI_Popup_OK loads
    // UI/Windows/UI_Popup_OK.
    yield return CoreBase<Core>.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance
      .InstantiateBundledAssetAtPath<GameObject>("UI/Windows/" + inWindowName, (loadedAsset) =>
      {
        cWindowObj = loadedAsset;
      }));
    if (cWindowObj != null)
    {
      // Renamed to the requested name so AddWindow keys it under the id that GetWindow and
      // ShowPopup look up afterwards.
      cWindowObj.name = inWindowName;
      cWindowComponent = cWindowObj.GetComponent<UIWindow>();
      // An object without a UIWindow ends the coroutine unregistered and without calling the
      // callback.
      if (cWindowComponent == null)
      {
        yield break;
      }

      // The default parent is UI Root/Camera/Windows. Popup uses UI Root/CameraPopups/Popups,
      // while HUD and Keyboard use Non-Windows and Keyboard under UI Root/Camera/. If the object
      // is not found, the window is left where it was instantiated.
      string windowStackName = "Windows";
      string windowStackPath = "UI Root/Camera/";
      switch (cWindowComponent.stackType)
      {
        case UIWindow.StackType.Window:
          windowStackName = "Windows";
          break;
        case UIWindow.StackType.Popup:
          windowStackName = "Popups";
          windowStackPath = "UI Root/CameraPopups/";
          break;
        case UIWindow.StackType.HUD:
          windowStackName = "Non-Windows";
          break;
        case UIWindow.StackType.Keyboard:
          windowStackName = "Keyboard";
          break;
      }

      GameObject windowStackGO = GameObject.Find(windowStackPath + windowStackName);
      if (windowStackGO)
      {
        UIWindowStack windowStack = windowStackGO.GetComponent<UIWindowStack>();

        // A UIWindowStack component receives the window. Otherwise the window is parented with
        // worldPositionStays false and its local scale is reset to one.
        if (windowStack)
        {
          cWindowComponent.WindowStack = windowStack;
        }
        else
        {
          cWindowComponent.transform.SetParent(windowStackGO.transform, false);
          cWindowComponent.transform.localScale = Vector3.one;
        }
      }

      AddWindow(cWindowComponent);

      // GetComponentsInChildren includes the root itself, which is skipped because it was just
      // registered. Nested windows are added only if their name is not registered yet.
      UIWindow[] windows = cWindowComponent.GetComponentsInChildren<UIWindow>(true);
      for (int i = 0; i < windows.Length; i++)
      {
        if (GetWindow(windows[i].name) == null)
        {
          if (SingletonManagerBase<WindowManager>.instance.debugVerbose)
          {
            Dbg.Log("Found Sub-window: " + windows[i].name);
          }

          AddWindow(windows[i]);
        }
      }
    }
    else
    {
      Dbg.LogError("Unable to load bundled window: " + inWindowName);
      if (inResultCallback != null)
      {
        inResultCallback(null);
      }
    }

    if (inResultCallback != null)
    {
      inResultCallback(cWindowComponent);
    }
  }

  /*
     * CLOSE WINDOW
     */
  public static void CloseWindow(string id, bool inAnimate = true)
  {
    UIWindow window = GetWindow(id);

    if (window)
    {
      // The first argument is the negation of inAnimate, so CloseWindow(id) passes (false, true)
      // and CloseWindow(id, false) passes (true, false).
      window.Close(!inAnimate, inAnimate);
    }
    else
    {
      Dbg.LogWarning("Unable to close window: " + id);
    }
  }

  public static void CloseAll()
  {
    foreach (UIWindow window in mWindows.Values)
    {
      // Only windows whose CanClose is true are closed.
      if (window.CanClose)
      {
        window.Close();
      }
    }
  }

  public static void CloseAllExceptLoading()
  {
    foreach (UIWindow window in mWindows.Values)
    {
      // Same as CloseAll, except that windows of type UI_Window_Loading are left open.
      UI_Window_Loading loadWin = window as UI_Window_Loading;
      if (loadWin == null)
      {
        if (window.CanClose)
        {
          window.Close();
        }
      }
    }
  }

  /*
     * TOGGLE WINDOW
     */
  public static UIWindow ToggleWindow(string id)
  {
    UIWindow window = GetWindow(id);

    if (window)
    {
      // CanOpen decides the direction: a window that can open is opened, and any other is closed.
      // An unregistered id is logged and returns null, and unlike OpenWindow it is not loaded from
      // bundles.
      if (window.CanOpen)
      {
        window.Open();
      }
      else
      {
        window.Close();
      }
    }
    else
    {
      Dbg.LogError("Unable to toggle window: " + id);
    }

    return window;
  }

  /*
     * POPUPS
     */
  public static UIWindow CurrentPopup { get; protected set; }

  /// <summary>
  /// Set while ShowPopup downloads an unregistered popup; while it is non-empty, QueuePopup queues
  /// new requests.
  /// </summary>
  public static string DownloadingPopupId { get; protected set; }

  public static void ClearPopupQueue()
  {
    // Pending requests are dropped before the current popup closes, so OnPopupClosed has nothing
    // to replay.
    mQueuedPopups.Clear();

    if (CurrentPopup && CurrentPopup.CanClose)
    {
      CurrentPopup.Close();
    }
  }

  public static bool IsInPopupQueue(string inWindowId)
  {
    // Checks only queued requests, not the popup currently shown or downloading.
    foreach (QueuedPopup popup in mQueuedPopups)
    {
      if (popup.windowId == inWindowId)
      {
        return true;
      }
    }

    return false;
  }

  public static UIWindow QueuePopupOK(string message = "", string title = "",
    System.Action<string> callback = null, string okButtonText = null)
  {
    // A null okButtonText passes no labels, so the popup gets an empty buttons array; otherwise it
    // gets one label.
    if (okButtonText == null)
    {
      return QueuePopup("UI_Popup_OK", title, message, callback);
    }
    else
    {
      return QueuePopup("UI_Popup_OK", title, message, callback, okButtonText);
    }
  }

  public static UIWindow QueuePopupYesNo(string message = null, string title = null,
    System.Action<string> callback = null, string yesButtonText = null, string noButtonText = null)
  {
    // Custom labels are sent only when at least one is non-null, and then both are sent, so a null
    // one becomes a null entry.
    if (yesButtonText == null && noButtonText == null)
    {
      return QueuePopup("UI_Popup_YesNo", title, message, callback);
    }
    else
    {
      return QueuePopup("UI_Popup_YesNo", title, message, callback, yesButtonText, noButtonText);
    }
  }
  
  
  public static UIWindow QueuePopupSendAnim(string message = null, string title = null,
    System.Action<string> callback = null, string yesButtonText = null, string noButtonText = null, string type = null)
  {
    if (yesButtonText == null && noButtonText == null)
    {
      return QueuePopup("UI_Popup_SendAnim", title, message, callback);
    }
    else
    {
      return QueuePopup("UI_Popup_SendAnim", title, message, callback, yesButtonText, noButtonText);
    }
  }
  
  public static UIWindow QueuePopupAcceptedBuddyRequest(string message = null, string title = null,
    System.Action<string> callback = null, string yesButtonText = null, string noButtonText = null)
  {
    if (yesButtonText == null && noButtonText == null)
    {
      return QueuePopup("UI_Popup_BuddyRequestAccepted", title, message, callback);
    }
    else
    {
      return QueuePopup("UI_Popup_BuddyRequestAccepted", title, message, callback, yesButtonText, noButtonText);
    }
  }

  public static UIWindow QueuePopupNeedSapphires(string message = null, string title = null,
    System.Action<string> callback = null, string yesButtonText = null, string noButtonText = null)
  {
    // Only when both labels are null are all closable windows closed before queueing; with custom
    // labels nothing is closed.
    if (yesButtonText == null && noButtonText == null)
    {
      CloseAll();
      return QueuePopup("UI_Popup_NeedSapphires", title, message, callback);
    }
    else
    {
      return QueuePopup("UI_Popup_NeedSapphires", title, message, callback, yesButtonText, noButtonText);
    }
  }

  public static UIWindow QueuePopupNeedGems(string message = null, string title = null)
  {
    // Passes no callback and no button labels.
    return QueuePopup("UI_Popup_NeedGems", title, message, null);
  }

  public static UIWindow QueuePopup(string id, string title = null, string message = null,
    System.Action<string> callback = null, params string[] buttons)
  {
    bool isPowerUp = false;
    // A request is queued while a popup is current or one is downloading. The queued request is
    // not opened now, and the return value is the registered window for id, which is null if that
    // popup has not been loaded yet.
    if (CurrentPopup || !string.IsNullOrEmpty(DownloadingPopupId) || isPowerUp)
    {
      QueuedPopup popup = new QueuedPopup();
      popup.windowId = id;
      popup.title = title;
      popup.message = message;
      // Buttons are copied into a new array, so later changes to the caller's array do not reach
      // the queued entry.
      popup.buttons = new string[buttons.Length];
      popup.callback = callback;
      buttons.CopyTo(popup.buttons, 0);
      mQueuedPopups.Enqueue(popup);

      return GetWindow(id);
    }
    else
    {
      return ShowPopup(id, title, message, callback, buttons);
    }
  }

  private static void OnPopupClosed(UIWindow window)
  {
    Dbg.Log(window.name + " was closed");
    // Unsubscribes itself so that a window reused for a later popup triggers this handler only
    // once per opening.
    window.OnCloseCompleteEvent.RemoveListener(OnPopupClosed);

    _currentOpenPopupCount--;
    // While the queue is non-empty, CurrentPopup still points at the closed window until
    // WaitThenPopup shows the next one, so requests made in that gap are queued too.
    if (_currentOpenPopupCount == 0)
    {
      if (mQueuedPopups.Count > 0)
      {
        QueuedPopup popup = mQueuedPopups.Dequeue();
        SYBEVAN.instance.StartCoroutine(WaitThenPopup(popup));
      }
      else
      {
        CurrentPopup = null;
      }
    }
  }

  private static IEnumerator WaitThenPopup(QueuedPopup inPopup)
  {
    // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the queued popup is not shown.
    yield return new WaitForSeconds(0.1f);
    ShowPopup(inPopup);
  }

  public static UIWindow ShowPopupNowOK(string message = "", string title = "",
    System.Action<string> callback = null, string okButtonText = null)
  {
    // Bypasses the queue: the popup shows even if another is current, replacing CurrentPopup and
    // raising the open count. The queue then advances only after both popups have closed.
    if (okButtonText == null)
    {
      return ShowPopup("UI_Popup_OK", title, message, callback);
    }
    else
    {
      return ShowPopup("UI_Popup_OK", title, message, callback, okButtonText);
    }
  }

  public static UIWindow ShowPopupNowYesNo(string message = "", string title = "",
    System.Action<string> callback = null, string yesButtonText = null, string noButtonText = null)
  {
    if (yesButtonText == null && noButtonText == null)
    {
      return ShowPopup("UI_Popup_YesNo", title, message, callback);
    }
    else
    {
      return ShowPopup("UI_Popup_YesNo", title, message, callback, yesButtonText, noButtonText);
    }
  }

  private static UIWindow ShowPopup(QueuedPopup inPopup)
  {
    return ShowPopup(inPopup.windowId, inPopup.title, inPopup.message, inPopup.callback, inPopup.buttons);
  }

  private static UIWindow ShowPopup(string id, string title = null, string message = null,
    System.Action<string> callback = null, params string[] buttons)
  {
    // A UIPopup gets title, message and buttons, and any other registered window just opens. An
    // unknown id starts a download and retries with the same arguments once the download succeeds.
    UIWindow window = GetWindow(id);
    UIPopup popupWindow = window as UIPopup;
    // For an unknown id this sets CurrentPopup to null, so during the download only
    // DownloadingPopupId holds back QueuePopup.
    CurrentPopup = window;

    if (popupWindow)
    {
      popupWindow.Open(title, message, buttons);
      if (callback != null)
      {
        popupWindow.OnConfirmEvent += callback;
      }

      popupWindow.OnCloseCompleteEvent.AddListener(OnPopupClosed);
      _currentOpenPopupCount++;
    }
    else if (window)
    {
      window.Open();
      window.OnCloseCompleteEvent.AddListener(OnPopupClosed);
      _currentOpenPopupCount++;
    }
    else
    {
      DownloadingPopupId = id;
      SYBEVAN.instance.StartCoroutine(LoadBundledWindow(id, (downloadedWindow) =>
      {
        // Cleared whether or not the download succeeded. On success, the retry finds the window
        // that LoadBundledWindow registered and opens it.
        DownloadingPopupId = null;
        if (downloadedWindow)
        {
          ShowPopup(id, title, message, callback, buttons);
        }
        else
        {
          Dbg.LogError("Window download failed - Does not exist! " + id);
        }
      }));
    }

    // Returns only the UIPopup cast, so the result is null for a plain window or a pending
    // download even when CurrentPopup is set.
    return popupWindow;
  }
}
