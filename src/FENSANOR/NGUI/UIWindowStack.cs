/*
 * Keeps the windows pushed in order and places each new top above the previous one in depth.
 * UIWindow calls Push when opening and Pop when its close completes. On awake, the stack also
 * activates inactive child windows that are not yet registered with WindowManager.
 */
namespace FENSANOR.NGUI
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Linq;
	using UnityEngine.Events;

	[AddComponentMenu("FENSANOR/NGUI/Window Stack (NGUI)")]
	[ManagedBehaviourManager("WindowManager")]
	public class UIWindowStack : ManagedBehaviour
	{
        public int StartDepth = 1000;
        public int WindowDepth = 1000;
        private List<UIWindow> mStack = new List<UIWindow>();

        public UIWindow Top
        {
            get 
            {
                return mStack.Count > 0 ? mStack[mStack.Count - 1] : null;
            }
        }

        /// <summary>
        /// Pushing the current top again does nothing. Otherwise the window is reparented at local
        /// zero, and its depth becomes StartDepth on an empty stack or the top's depth plus
        /// WindowDepth. With the defaults, the first window gets 1000 and the second 2000.
        /// </summary>
        public void Push(UIWindow window)
        {
            if (window != Top)
            {
                Transform t = window.transform;

                t.parent = transform;
                t.localPosition = Vector3.zero;

                if (Top)
                    window.Depth = Top.Depth + WindowDepth;
                else
                    window.Depth = StartDepth;

                mStack.Add(window);
            }
        }

        /// <summary>
        /// Removes the window from wherever it sits in the stack, not only from the top, and calls
        /// OnPop first even if it was never pushed.
        /// </summary>
        public void Pop(UIWindow window)
        {
            window.OnPop();

            if (mStack.Contains(window))
                mStack.Remove(window);
        }

        public override void MAwake()
        {
            base.MAwake();

            // Set children UIWindow objects to active to start Awake/Start lifecycle
            UIWindow[] windows = GetComponentsInChildren<UIWindow>(true);
            for (int i = 0; i < windows.Length; ++i)
                if (!windows[i].gameObject.activeSelf && WindowManager.GetWindow(windows[i].name) == null)
                    windows[i].gameObject.SetActive(true);
        }
	}
}
