using UnityEngine;

namespace FENSANOR.NGUI
{
	[ManagedBehaviourManagerAttribute("WindowManager")]
	[AddComponentMenu("FENSANOR/NGUI/Toggle Window Group (NGUI)")]
	public class UIToggleWindowGroup : ManagedBehaviour {
	
		public bool IsRadioGroup = false; // If this is off, it allows multiple open
		private UIToggleWindow mActive = null;
		
		public UIToggleWindow ActiveToggle {
			get { return mActive; }
		}
		
		public bool WaitForAnimations = true;
		
		public void OnOpen(UIToggleWindow toggle) {
			bool waitForAnimations = false;
			if(IsRadioGroup && mActive && mActive != toggle) {
				// If the thing we are opening is currently open, close it
				// Set the new active before the callback in case it reopens the window
				if(WaitForAnimations && (mActive.Window.IsOpen || mActive.Window.IsOpening)) {
					waitForAnimations = true;
					// Subscribed before Close so the close about to start triggers the reopen.
					mActive.Window.OnCloseCompleteEvent.AddListener(toggle.OpenAfterClose);
				}
				mActive.Close();
			}
			// Set after Close, so Group.OnClose clearing the old toggle doesn't undo it.
			// OpenAfterClose then finds this toggle active.
			mActive = toggle;
			if(waitForAnimations == false)
				toggle.Window.Open();
		}
	
		public void OnClose(UIToggleWindow toggle) {
			// Clears the active toggle only if it is the one closing. The window closes either
			// way.
			if(mActive == toggle)
				mActive = null;
			toggle.Window.Close();
		}
	}
}
