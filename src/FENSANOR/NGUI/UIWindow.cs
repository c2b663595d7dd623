/*
 * Runs an NGUI panel as a window with animated open and close. Open goes to OnOpen, which
 * activates the object, pushes it on its UIWindowStack for depth, then either plays the open tween
 * group or completes at once. Close goes through OnClose and then either plays the close tweens or
 * completes at once; completion pops the window from the stack and deactivates or destroys it. The
 * longest tween in each group decides when the animation is finished. MAwake must run InitTweens
 * and record sub-panel depths before any Open or Depth assignment.
 */
namespace FENSANOR.NGUI
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.Events;

	[AddComponentMenu("FENSANOR/NGUI/UI Window (NGUI)")]
	[RequireComponent(typeof(UIPanel))]
	[ManagedBehaviourManager("WindowManager")]
	public class UIWindow : ManagedBehaviour
	{
        [SerializeField] protected UIPanel _panel;
        public bool OpenOnStart;
        public bool doNotCloseKeyboardOnOpen = false;

        [RootSelectorAttribute("Open Sound", "AudioChartData")]
        public string openSoundID;
        [RootSelectorAttribute("Close Sound", "AudioChartData")]
        public string closeSoundID;
        [RootSelectorAttribute("Screen Emote ID", "AvatarEmoteChartData")]
        public string activeEmoteDefID;

        // Keep track of whether the assets associated with this
        // window are cleared so the shared ui folder is cleared
        // only when the window is closed.
        private bool _assetsCleared = false;

        public UIWindowEvent OnOpenEvent;
        public UIWindowEvent OnOpenCompleteEvent;
        public UIWindowEvent OnCloseEvent;
        public UIWindowEvent OnCloseCompleteEvent;

        protected UIWindowStack _windowStack;

        /// <summary>
        /// Parents the window under the stack with its local transform kept, then resets its scale
        /// to one. The scale is reset even when the value is null.
        /// </summary>
        public UIWindowStack WindowStack 
        {
            set 
            { 
                _windowStack = value;

                // Add it to parent transform
                if (value)
                    transform.SetParent(value.transform, false);

                transform.localScale = Vector3.one;
            }

            get
            {
                return _windowStack;
            }
        }

        /// <summary>
        /// In this class, only Popup changes behavior: opening a window of any other type closes
        /// the keyboard.
        /// </summary>
        [Serializable]
        public enum StackType
        {
            Window = 0,
            HUD = 10,
            Popup = 20,
            Keyboard = 30
        }
        
        public StackType stackType;

        public bool IsOpen { get; private set; }

        /// <summary>
        /// The open and close tweens with the largest delay plus duration. They drive IsOpening and
        /// IsClosing, and their finished callbacks call the open or close completion handlers.
        /// </summary>
        UITweener mLongestOpenTween;
        UITweener mLongestCloseTween;
        /// <summary>
        /// When both groups are equal, the same tweens play forward to open and in reverse to
        /// close. InitTweens also treats a CloseTweenGroup of 0 as equal to OpenTweenGroup.
        /// </summary>
        public int OpenTweenGroup = 1;
        public int CloseTweenGroup = 2;

        public float OpenAnimDuration { get; protected set; }
        public float CloseAnimDuration { get; protected set; }

        public bool IsOpening
        {
            get { return mLongestOpenTween && mLongestOpenTween.enabled && mLongestOpenTween.direction == AnimationOrTween.Direction.Forward; }
        }

        public bool IsClosing
        {
            // With a shared tween group, the same tween is both longest-open and longest-close, so
            // a forward-running tween counts as opening and not closing.
            get { return mLongestCloseTween && mLongestCloseTween.enabled && !IsOpening; }
        }

        public bool IsAnimating
        {
            get { return IsOpening || IsClosing; }
        }

        public bool DestroyOnClose
        {
            get;
            set;
        }

        public bool CanOpen
        {
            get { return !IsOpen && !IsOpening; }
        }

        /// <summary>
        /// A window that is still animating open can be closed, but one already closing cannot be
        /// closed again unless the close is forced.
        /// </summary>
        public bool CanClose
        {
            get { return (IsOpen || IsOpening) && !IsClosing; }
        }

        public bool IsManaged
        {
            get { return WindowStack != null; }   
        }

        /// <summary>
        /// Sub-panels keep their authored depths as offsets. For example, a sub-panel authored at
        /// depth 3 ends up at 2003 when Depth is set to 2000.
        /// </summary>
        public int Depth
        {
            set
            {
                _panel.depth = value;

                for (int i = 0; i < mSubPanels.Length; ++i)
                {
                    mSubPanels[i].depth = value + mSubPanelDepthOffsets[i];
                }
            }

            get
            {
                return _panel.depth;
            }
        }
        UIPanel[] mSubPanels;
        int[] mSubPanelDepthOffsets;
		
		/// <summary>
		/// Collects panels below the child transforms, which excludes this window's own panel. It
		/// saves their current depths as offsets, so this must happen before the stack assigns any
		/// depth.
		/// </summary>
		public override void MAwake()
        {
            base.MAwake();

            _assetsCleared = false;
            InitTweens();

            List<UIPanel> subPanels = new List<UIPanel>();

            foreach (Transform t in transform)
            {
                subPanels.AddRange(t.GetComponentsInChildren<UIPanel>(true));
            }

            mSubPanels = subPanels.ToArray();
            mSubPanelDepthOffsets = new int[mSubPanels.Length];

            for (int i = 0; i < mSubPanels.Length; ++i)
            {
                mSubPanelDepthOffsets[i] = mSubPanels[i].depth;
            }
        }

        void Reset()
        {
            _panel = GetComponent<UIPanel>();
        }

        /// <summary>
        /// Windows not opened on start are hidden, unless something already opened them or is
        /// opening them.
        /// </summary>
        public override void MStart()
        {
            base.MStart();

            if (OpenOnStart)
                Open(true);
            else if (!IsOpen && !IsOpening)
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Each disable reports the close to WindowManager. Assets are cleared only if they have
        /// not been cleared since the last open.
        /// </summary>
        public override void MOnDisable()
        {
            base.MOnDisable();

            WindowManager.WindowClosed();
            ClearAssets();
        }

        /// <summary>
        /// Disables every tween in both groups so none auto-plays, then keeps the one that ends
        /// last. For example, open tweens with delay 0.1 and duration 0.3 (ending at 0.4) and delay
        /// 0 and duration 0.35 (ending at 0.35) give OpenAnimDuration 0.4. The first tween of a
        /// group is always taken.
        /// </summary>
        public void InitTweens()
        {
            OpenAnimDuration = 0.0f;
            CloseAnimDuration = 0.0f;

            if (CloseTweenGroup == 0) CloseTweenGroup = OpenTweenGroup;

            UITweener[] tweeners = gameObject.GetComponentsInChildren<UITweener>(true);
 
            foreach (UITweener tween in tweeners)
            {
                if (tween.tweenGroup == OpenTweenGroup || tween.tweenGroup == CloseTweenGroup)
                {
                    tween.enabled = false;
                }

                if (tween.tweenGroup == OpenTweenGroup)
                {
                    if (mLongestOpenTween == null || tween.delay + tween.duration > OpenAnimDuration)
                    {
                        mLongestOpenTween = tween;
                        OpenAnimDuration = tween.delay + tween.duration;
                    }
                }

                if (tween.tweenGroup == CloseTweenGroup)
                {
                    if (mLongestCloseTween == null || tween.delay + tween.duration > CloseAnimDuration)
                    {
                        mLongestCloseTween = tween;
                        CloseAnimDuration = tween.delay + tween.duration;
                    }
                }

            }

            if (mLongestOpenTween)
                mLongestOpenTween.AddOnFinished(new EventDelegate.Callback(OnOpenAnimComplete));

            if (mLongestCloseTween)
                mLongestCloseTween.AddOnFinished(new EventDelegate.Callback(OnCloseAnimComplete));
        }

        public override void MOnDestroy()
        {
            base.MOnDestroy();

            WindowManager.RemoveWindow(this);
            ClearAssets();
        }

        void ClearAssets()
        {
            if (!_assetsCleared)
            {
                SharedUtils.ClearAssets(false);

                _assetsCleared = true;
            }
        }

        #region Public API

        /// <summary>
        /// The sender is ignored. The parameter lets NGUI events call this method directly.
        /// </summary>
        public void Toggle(GameObject sender = null)
        {
            if (IsOpen)
                Close();
            else
                Open();
        }

        /// <summary>
        /// Passing force reopens a window even when it is already open or opening.
        /// </summary>
        public virtual void Open(bool force = false)
        {
			if(force || CanOpen)
                OnOpen();
        }

        /// <summary>
        /// The steps run in order: activate first so tweens can run, stop any close tween to cancel
        /// a close in progress, then push on the stack, which also sets depth. With no open tween,
        /// or one of zero duration, completion fires immediately.
        /// </summary>
        protected virtual void OnOpen()
        {
            _assetsCleared = false;
            gameObject.SetActive(true);

            if (mLongestCloseTween) mLongestCloseTween.enabled = false;

            if (WindowStack) WindowStack.Push(this);

            IsOpen = true;
            
            if (stackType != StackType.Popup && KeyboardManager.instance != null && !doNotCloseKeyboardOnOpen)
                KeyboardManager.instance.Close();

            if (!string.IsNullOrEmpty(openSoundID))
                AudioManager.instance.PlaySound(openSoundID);

            if(!string.IsNullOrEmpty(activeEmoteDefID))
                UserCommXtHandler.SendAvatarEmote(activeEmoteDefID, 0);

            if (OnOpenEvent != null)
                OnOpenEvent.Invoke(this);

            if (mLongestOpenTween && mLongestOpenTween.duration > float.Epsilon)
            {
                UIUtils.PlayTweenGroup(gameObject, OpenTweenGroup, true, OpenTweenGroup != CloseTweenGroup);
            }
            else
            {
                OnOpenComplete();
            }

            SetSkin();
        }

        /// <summary>
        /// The skin download runs as a coroutine on SYBEVAN.instance, and only when the level names
        /// a skin bundle.
        /// </summary>
        void SetSkin()
        {
            if (LevelBase.instance != null && LevelBase.instance.windowSkinBundleID != null && LevelBase.instance.windowSkinBundleID.Length > 0)
            SYBEVAN.instance.StartCoroutine(DownloadAndSetSkin(LevelBase.instance.windowSkinBundleID));
        }

        /// <summary>
        /// Waits one frame, then loads the WindowSkin from the bundle. Each child UITexture whose
        /// current texture name matches a skin texture's name gets that skin texture instead;
        /// non-matching textures stay as they are.
        /// </summary>
        public IEnumerator DownloadAndSetSkin(string inBundleIDDefDefine)
        {
            yield return new WaitForEndOfFrame();

            BundleIDDef def = ChartDataObject<BundleIDDef, BundleIDChartData>.GetDefWithDefID(inBundleIDDefDefine, true);

            WindowSkin windowSkin = null;
            yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<WindowSkin>(def.path, (WindowSkin loadedAsset) =>
                {
                    windowSkin = loadedAsset;
                }));

            if (windowSkin == null)
            {
                Dbg.LogError("Could not find WindowSkin: " + def.path);
                yield break;
            }

            UITexture[] textures = gameObject.GetComponentsInChildren<UITexture>(true);

            for (int i = 0; i < textures.Length; ++i)
                for (int j = 0; j < windowSkin.skinTextures.Count; ++j)
                    if (textures[i].mainTexture != null && textures[i].mainTexture.name == windowSkin.skinTextures[j].name)
                    {
                        textures[i].mainTexture = windowSkin.skinTextures[j];
                    }
        }

        /// <summary>
        /// Ignores a reverse finish, because with a shared tween group that finish belongs to
        /// closing.
        /// </summary>
        protected virtual void OnOpenAnimComplete()
        {
            if (mLongestOpenTween.direction == AnimationOrTween.Direction.Forward)
                OnOpenComplete();
        }

        protected virtual void OnOpenComplete()
        {
            if (OnOpenCompleteEvent != null)
                OnOpenCompleteEvent.Invoke(this);
        }

        // Useful for classes that are unable to take in parameters in their
        // methods such as in NGUI's OnClick() event.
        public void CloseUI()
        {
            Close();
        }

        // Useful for classes that are unable to take in parameters in their
        // methods such as in NGUI's OnClick() event.
        void Close(GameObject sender)
        {
            Close();
        }

        public void Close()
        {
            Close(false, true);
        }

        /// <summary>
        /// Stops an open tween that is in progress first. OnClose runs only if the window was open,
        /// but the close event and completion still fire on a forced close. When the groups are
        /// shared, the close group plays in reverse, undoing the open animation.
        /// </summary>
        public virtual void Close(bool inForceClose, bool inAnimate = true)
        {
            if (inForceClose || CanClose)
            {
                if (mLongestOpenTween && mLongestOpenTween.enabled)
                    mLongestOpenTween.enabled = false;

                bool wasOpen = IsOpen;
                IsOpen = false;

                if (!string.IsNullOrEmpty(closeSoundID))
                    AudioManager.instance.PlaySound(closeSoundID);

                // A window that set a screen emote sends the emote-removal command and clears the
                // local avatar's emote when it closes.
                if(!string.IsNullOrEmpty(activeEmoteDefID))
                {
                    UserCommXtHandler.SendAvatarEmote(SpecialEmoteID.RemoveActiveEmote, 0);
                    if(Avatar_Local.instance != null)
                    {
                        Avatar_Local.instance.HideEmote();
                        Avatar_Local.instance.info.activeEmote = null;
                    }
                }
                
                if (wasOpen) OnClose();

                if (OnCloseEvent != null)
                    OnCloseEvent.Invoke(this);

                if (inAnimate && mLongestCloseTween && mLongestCloseTween.duration > float.Epsilon)
                {
                    UIUtils.PlayTweenGroup(gameObject, CloseTweenGroup, OpenTweenGroup != CloseTweenGroup, OpenTweenGroup != CloseTweenGroup);
                }
                else
                {
                    OnCloseComplete();
                }
            }
        }

        protected virtual void OnClose()
        {

        }

        /// <summary>
        /// With separate groups, any finish of the longest close tween completes the close. With a
        /// shared group, only a reverse finish does, so a forward finish from opening is ignored.
        /// </summary>
        protected virtual void OnCloseAnimComplete()
        {
            if (OpenTweenGroup != CloseTweenGroup || mLongestCloseTween.direction == AnimationOrTween.Direction.Reverse)
                OnCloseComplete();
        }

        /// <summary>
        /// The check on this skips deactivation when the object has already been destroyed.
        /// </summary>
        protected virtual void OnCloseComplete()
        {
            if (WindowStack)
                WindowStack.Pop(this);

            IsOpen = false;

            if (OnCloseCompleteEvent != null)
                OnCloseCompleteEvent.Invoke(this);

            if (DestroyOnClose)
                Destroy(gameObject);
            else if (this)
                gameObject.SetActive(false);
        }

        #endregion

        // Called by UIWindowStack when this window is popped from the stack
        public void OnPop()
        {
        }
    }

	/// <summary>
	/// Marked serializable so the inspector can show and wire the window events.
	/// </summary>
	[Serializable]
	public class UIWindowEvent : UnityEvent<UIWindow> {}
}
