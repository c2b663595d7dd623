/*
 * Binds a UIToggle to a window found by WindowId, opening or closing it when the toggle is
 * clicked, and routes through an optional UIToggleWindowGroup that decides what else closes. If
 * MStart cannot find the window, the component disables itself.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FENSANOR.NGUI
{
	[AddComponentMenu("FENSANOR/NGUI/Toggle Window Button (NGUI)")]
	[RequireComponent(typeof(UIToggle))]
	[ManagedBehaviourManagerAttribute("WindowManager")]
	public class UIToggleWindow : ManagedBehaviour {
	
		public UIToggle Button { get; private set; }
		public UIWindow Window { get; private set; }
	
		[UIWindowIdAttribute]
		public string WindowId;
		public UIToggleWindowGroup Group;
		
		public UnityEvent OnOpen;
		public UnityEvent OnClose;
		
		public override void MStart() {
			base.MStart();
			
			Window = WindowManager.GetWindow(WindowId);
			if(Window == null) {
				Dbg.LogError("Couldn't find window["+WindowId+"]", gameObject);
				enabled = false;
				return;
			}
			
			Button = GetComponent<UIToggle>();
			
			if(Group && Group.IsRadioGroup) {
				// Using the group's instance ID as the NGUI toggle group keeps only one toggle of
				// a radio group on at a time.
				Button.group = Group.GetInstanceID();	
			}
			
			// Check if the toggle is starting as active
			if(Button.startsActive) {
				Open();
			}
		}
		
		public override void MOnEnable() {
			base.MOnEnable();
			
			// If the window is active when changing panels, keep it open
			if(Window && Button.value && !Window.IsOpen) {
				Open();
			}
		}
	
		public void Open() {
			if(Group) {
				Group.OnOpen(this);
			} else {
				Window.Open();
			}
			OnOpen.Invoke();
		}
		
		public void OpenAfterClose(UIWindow window) {
			// Removes itself first so that it runs only once per close.
			window.OnCloseCompleteEvent.RemoveListener(OpenAfterClose);
			if(Group == null || Group.ActiveToggle == this) {	// It may have been turned off by now
				Window.Open();
			}
		}
		
		public void Close() {
			// Clears the toggle before closing so MOnEnable will not reopen the window.
			Button.value = false;
			if(Group) {
				Group.OnClose(this);
			} else {
				Window.Close();
			}
			OnClose.Invoke();
		}
		
		void OnClick() {
			if(Button) {
				if(Button.value)
					Open();
				else
					Close();
			}
		}
	}
}
