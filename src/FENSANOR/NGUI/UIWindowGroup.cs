/*
 * Activates child windows that are inactive and not yet registered by name with WindowManager, so
 * their Awake and Start lifecycle runs. Windows whose names are already registered are left
 * inactive.
 */
namespace FENSANOR.NGUI
{
	using UnityEngine;

	[AddComponentMenu("FENSANOR/NGUI/Window Group (NGUI)")]
	[ManagedBehaviourManager("WindowManager")]
	public class UIWindowGroup : ManagedBehaviour
	{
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
