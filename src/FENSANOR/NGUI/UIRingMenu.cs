/*
 * Lays out child widgets on concentric rings around a center, opens and closes them with NGUI
 * tween groups, and reports item clicks through UnityEvents. MStart hooks up the buttons.
 * InitRings then converts each ring's rotation to radians and builds one anchor per item, and
 * InitTweens picks the longest tween in each group to signal when opening or closing finishes.
 * Add, Remove and Reposition keep items bound to anchors by index and recompute anchor positions
 * from the cumulative ring radius. Toggle drives IsOpen, which MUpdate copies onto the selection
 * indicator every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

namespace FENSANOR.NGUI
{
	/// <summary>
	/// Concrete subclass so an event with a GameObject argument can be serialized and edited in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class GameObjectEvent : UnityEvent<GameObject>{}
	
	[AddComponentMenu("FENSANOR/NGUI/Ring Menu (NGUI)")]
	[ManagedBehaviourManagerAttribute("WindowManager")]
	public class UIRingMenu : ManagedBehaviour {
	
		/// <summary>
		/// Settings for one ring. maxItems caps the items and sizes anchors, and radius is the
		/// spacing added before the next populated ring. rotation is entered in degrees and
		/// converted to radians in place by InitRings.
		/// </summary>
		[Serializable]
		public class Ring {
			public int maxItems;
			public float radius;
			public float rotation;
			public List<GameObject> items = new List<GameObject>();
			
			/// <summary>
			/// Indexed like items: item j is anchored to anchors[j]. Slots past the items present
			/// at start stay null until Add fills them.
			/// </summary>
			public Transform[] anchors { get; set; }
		}
	
		/// <summary>
		/// An OpenTweenGroup of 0 opens without animation. A CloseTweenGroup of 0 is replaced by
		/// the open group in InitTweens, and closing then plays that group with false.
		/// </summary>
		public int OpenTweenGroup = 1;
		public int CloseTweenGroup = 2;
		
		public UIButton OpenButton;
		public UIButton OptionalCloseButton;
		public UIWidget Background;
		public Transform ItemGroup;
		public Transform AnchorGroup;
		public List<Ring> Rings;
		public UIWidget SelectionIndicator;
		
		public bool BlockInputDuringTween = true;
		public bool CloseOnSelect = false;
		/// <summary>
		/// Distance of the first populated ring from the center; later rings add ring radii on top
		/// of it.
		/// </summary>
		public float InnerRadius = 200;
		
		// Events
		public UnityEvent OnOpenEvent;
		public UnityEvent OnOpenCompleteEvent;
		public UnityEvent OnCloseEvent;
		public UnityEvent OnCloseCompleteEvent;
		public GameObjectEvent OnSelectEvent;
		
		// Properties
		public bool IsOpen { get; protected set; }
		public float OpenAnimDuration { get; protected set; }
		public float CloseAnimDuration { get; protected set; }
		
		// Privates
		private UITweener mLongestOpenTween = null;
		private UITweener mLongestCloseTween = null;
				
		// Audio
		public bool hideButtonOnOpen;
		[RootSelector("Open Sound", "AudioChartData")]
		public string openSoundID;
		[RootSelector("Close Sound", "AudioChartData")]
		public string closeSoundID;
	
		public override void MStart() {
			base.MStart();
			
			// Both buttons call Toggle directly, so clicks change state without the sounds that
			// Open and Close play.
			if(OpenButton)
				OpenButton.onClick.Add(new EventDelegate(Toggle));
			else
				Dbg.LogWarning("UIRingMenu needs an open button!", this);
			
			if(OptionalCloseButton) {
				OptionalCloseButton.onClick.Add(new EventDelegate(Toggle));
				// The close button is shown only while open; Toggle shows and hides it.
				OptionalCloseButton.gameObject.SetActive(false);
			}
			
			// InitRings must run before Add, Remove or Reposition, since they read the anchors and
			// radian rotations it sets up.
			InitRings();
			InitTweens();
			
			// Hide this until we open
			if(ItemGroup)
				ItemGroup.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Because this runs every frame, an indicator shown by Select while closed is hidden again
		/// on the next update.
		/// </summary>
		public override void MUpdate() {
			base.MUpdate();
			
			// This is to make sure the indicator appears and disappears at the right time
			// ie. when our items pop in and disappear when they go back
			if(SelectionIndicator != null)
				SharedUtils.SetActiveUI(SelectionIndicator.gameObject, IsOpen);
		}
		
		protected virtual void InitTweens() {
			OpenAnimDuration = 0f;
			CloseAnimDuration = 0f;
			
			if(CloseTweenGroup == 0)
				CloseTweenGroup = OpenTweenGroup;
			
			var tweens = gameObject.GetComponentsInChildren<UITweener>(true);
			foreach (var tw in tweens) {
				// Tweens on inactive objects are ignored, both for disabling and for the duration.
				if(!tw.gameObject.activeSelf)
					continue;
				
				// Disable tweens if they are in the specified groups
				if(tw.tweenGroup == OpenTweenGroup || tw.tweenGroup == CloseTweenGroup)
				    tw.enabled = false;

				// Get the longest duration tween for a group
				// And hook a callback for it at finish
				if(tw.tweenGroup == OpenTweenGroup) {
					// Ties keep the earlier tween. Example: delay 0.1 with duration 0.3, then
					// delay 0 with duration 0.35, both total 0.4, so the first is kept.
					if(mLongestOpenTween == null || tw.delay + tw.duration > OpenAnimDuration) {
						mLongestOpenTween = tw;
						OpenAnimDuration = tw.delay + tw.duration;
					}
				}
				
				if(tw.tweenGroup == CloseTweenGroup) {
					if(mLongestCloseTween == null || tw.delay + tw.duration > CloseAnimDuration) {
						mLongestCloseTween = tw;
						CloseAnimDuration = tw.delay + tw.duration;
					}
				}
			}
			
			// Hook up callbacks for when sequence is over
			if(mLongestOpenTween)
				mLongestOpenTween.AddOnFinished(OnOpenAnimComplete);
			// When both groups share a number, one tween gets both callbacks, and the handlers
			// tell them apart by direction.
			if(mLongestCloseTween)
				mLongestCloseTween.AddOnFinished(OnCloseAnimComplete);
		}
		
		private float GetInnerRadius() {
			return InnerRadius;
		}
		
		/// <summary>
		/// With inReduce, the previous ring's radius is returned, so InitRings places ring i
		/// Rings[i-1].radius beyond ring i-1.
		/// </summary>
		private float GetRingRadius(int inIndex, bool inReduce=false) {
			int index = inIndex;
			if(inReduce) index -= 1;
			return Rings[index].radius;
		}
		/// <summary>
		/// Even angular step in radians for the ring's current item count; for example, 4 items
		/// give π/2.
		/// </summary>
		private float GetAngle(Ring inRing) {
			return (360.0f * Mathf.Deg2Rad) / inRing.items.Count;
		}
		
		protected virtual void InitRings() {
			float radius = GetInnerRadius();
			for(int i = 0; i < Rings.Count; i++) {
				Ring ring = Rings[i];
				
				// Create our anchors
				// calculate angle
				ring.anchors = new Transform[ring.maxItems];
				
				// Converted in place, so Add and Reposition later read radians from the same
				// field.
				ring.rotation *= Mathf.Deg2Rad;
				float angle = GetAngle(ring);
				
				// Increment our radius for multiple rings
				if(ring.items.Count > 0 && i > 0) {
					// Example: with InnerRadius 200 and Rings[0].radius 100, the items of ring 1
					// sit at 300.
					radius += GetRingRadius(i, true);
				}
				
				for(int j = 0; j < ring.items.Count; j++) {
					// Sine for x and cosine for y put item 0 straight up at (0, radius) when
					// rotation is 0, and step clockwise; with 4 items, item 1 lands at (radius,
					// 0).
					float theta = j*angle;
					float posX = Mathf.Sin(theta + ring.rotation) * radius;
					float posY = Mathf.Cos(theta + ring.rotation) * radius;
					
					GameObject anchorGo = new GameObject(i+"."+j);
					anchorGo.layer = gameObject.layer;
					
					ring.anchors[j] = anchorGo.transform;
					ring.anchors[j].parent = AnchorGroup;
					ring.anchors[j].localPosition = new Vector3(posX, posY, 0);
					ring.anchors[j].localRotation = Quaternion.identity;
					ring.anchors[j].localScale = Vector3.one;
					
					anchorGo.AddComponent<UIWidget>();
					
					UIWidget widget = ring.items[j].GetComponent<UIWidget>();
					if(widget) {
						widget.transform.position = ring.anchors[j].position;
						// Anchors update only when the widget is enabled, so items pick up anchor
						// positions each time the item group is shown.
						widget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
						widget.SetAnchor(ring.anchors[j]);
					}
					
					UIButton button = ring.items[j].GetComponent<UIButton>();
					if(button) {
						// Only items that have a UIButton get the click listener here, whereas Add
						// hooks up every item.
						UIEventListener.Get(ring.items[j]).onClick += OnItemSelected;
					}
				}
			}
			
			// Sized as a diameter from the radius of the last populated ring placed.
			if(Background)
				Background.width = Background.height = (int)(radius * 2);
		}
		
		#region Public
		/// <summary>
		/// Puts go in the first ring below maxItems, with radius accumulating the radii of the full
		/// rings skipped before it. If every ring is full, nothing changes and go is not parented.
		/// </summary>
		public virtual void Add(GameObject go, bool reposition=true, float repositionTime=0.2f) {
			Ring foundRing = null;
			float radius = GetInnerRadius();
			for(int i = 0; i < Rings.Count; i++) {
				if(Rings[i].items.Count < Rings[i].maxItems) {
					foundRing = Rings[i];
					break;
				} else {
					if(Rings[i].items.Count > 0) {
						radius += GetRingRadius(i, false);
					}
				}
			}
			
			if(foundRing != null) {
				foundRing.items.Add(go);
				
				// The new index is Count-1, which stays below maxItems because of the check above,
				// so it fits in anchors.
				Transform t = foundRing.anchors[foundRing.items.Count-1];
				// Slots that InitRings did not create are null; a new anchor starts at the center
				// and is moved by the reposition tween.
				if(t == null) {
					GameObject anchorGo = new GameObject("anchor");
					anchorGo.layer = gameObject.layer;
					
					foundRing.anchors[foundRing.items.Count-1] = t = anchorGo.transform;
					t.parent = AnchorGroup;
					t.localPosition = Vector3.zero;
					t.localRotation = Quaternion.identity;
					t.localScale = Vector3.one;
					
					anchorGo.AddComponent<UIWidget>();
				}
				
				go.transform.parent = ItemGroup;
				UIWidget widget = go.GetComponent<UIWidget>();
				if(widget) {
					Transform goTransform = go.transform;
					goTransform.position = t.position;
					goTransform.localScale = Vector3.one;
					goTransform.localRotation = Quaternion.identity;
					widget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
					widget.SetAnchor(t);
				}
				
				UIEventListener.Get(go).onClick += OnItemSelected;
				
				
				// Reposition everything
				if(reposition) {
					// The angle uses the new count, so existing items spread out to make room.
					float angle = GetAngle(foundRing);
					
					// Reposition ONLY those in the ring specified
					for(int i = 0; i < foundRing.items.Count; i++) {
						float theta = i*angle;
						float posX = Mathf.Sin(theta + foundRing.rotation) * radius;
						float posY = Mathf.Cos(theta + foundRing.rotation) * radius;
						
						// Adds a TweenPosition to each anchor and plays it from the current
						// position to the new one over repositionTime.
						TweenPosition tp = foundRing.anchors[i].gameObject.AddComponent<TweenPosition>();
						tp.from = foundRing.anchors[i].localPosition;
						tp.to = new Vector3(posX, posY);
						tp.duration = repositionTime;
						// -1000 sets this tween apart from the default open and close group
						// numbers.
						tp.tweenGroup = -1000;
						tp.PlayForward();
					}
				}
				
				if(Background)
					Background.width = Background.height = (int)(radius * 2);
			}
		}
		
		/// <summary>
		/// Adds each item without tweening, then snaps all anchors at once with Reposition.
		/// </summary>
		public virtual void Add(GameObject[] list) {
			for(int i = 0; i < list.Length; i++) {
				Add(list[i], false);
			}
			Reposition();
		}
		
		/// <summary>
		/// Removes only the first match and ignores unknown objects. Items after it shift down one
		/// index and are re-anchored to the anchor now matching their index, then Reposition places
		/// the shorter list.
		/// </summary>
		public virtual void Remove(GameObject go) {
			for(int i = 0; i < Rings.Count; i++) {
				Ring ring = Rings[i];
				for(int j = 0; j < ring.items.Count; j++) {
					if(ring.items[j] == go) {
						ring.items.RemoveAt(j);
						UIEventListener.Get(go).onClick -= OnItemSelected;
						UIWidget removedWidget = go.GetComponent<UIWidget>();
						if(removedWidget)
							removedWidget.SetAnchor((Transform)null);
						go.SetActive(false);
						for(int k = j; k < ring.items.Count; k++) {
							UIWidget widget = ring.items[k].GetComponent<UIWidget>();
							if(widget)
								widget.SetAnchor(ring.anchors[k]);
						}
						Reposition();
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Unlike InitRings, this adds each populated ring's own radius after placing it. Example:
		/// InnerRadius 200 with one populated ring of radius 100 gives a 600 background.
		/// </summary>
		[ContextMenu("Reposition")]
		public virtual void Reposition() {
			// Reposition
			float radius = GetInnerRadius();
			for(int i = 0; i < Rings.Count; i++) {
				Ring ring = Rings[i];
				float angle = GetAngle(ring);
				for(int j = 0; j < ring.items.Count; j++) {
					float theta = j*angle;
					float posX = Mathf.Sin(theta + ring.rotation) * radius;
					float posY = Mathf.Cos(theta + ring.rotation) * radius;
					
					ring.anchors[j].localPosition = new Vector3(posX, posY, 0);
				}
				
				if(ring.items.Count > 0)
					radius += GetRingRadius(i);
			}
			
			if(Background)
				Background.width = Background.height = (int)(radius * 2);
		}
		
		/// <summary>
		/// The IsOpen guard means the sound plays only when the state actually changes.
		/// </summary>
		public virtual void Open() {
			if(!IsOpen) {
				Toggle();
				SharedUtils.PlaySound(openSoundID);
			}
		}
		
		public virtual void Close() {
			if(IsOpen) {
				Toggle();
				SharedUtils.PlaySound(closeSoundID);
			}
		}
		
		#endregion
		
		protected virtual void Toggle() {
			if(IsOpen) {
				// IsOpen flips before any animation, so it reports the target state while tweens
				// run; the complete event comes later from the tween callback.
				IsOpen = false;
				
				// Tell whoever is listening to this that we're closing
				OnCloseEvent.Invoke();
				SingletonManagerBase<AudioManager>.instance.PlaySound("1977");
				
				// Play the close animations
				if(CloseTweenGroup != OpenTweenGroup)
					UIUtils.PlayTweenGroup(gameObject, CloseTweenGroup, true);
				else if(OpenTweenGroup != 0)
					UIUtils.PlayTweenGroup(gameObject, OpenTweenGroup, false);
				else
					OnCloseComplete();
				
				// Disable this button if there is one
				if(OptionalCloseButton)
					OptionalCloseButton.gameObject.SetActive(false);
				
				// Show the open button again
				if(hideButtonOnOpen)
					SharedUtils.SetActiveUI(OpenButton.gameObject, true);
			} else {
				// The item group is activated before the open event and animations so listeners
				// and tweens act on visible items.
				IsOpen = true;
				
				SingletonManagerBase<AudioManager>.instance.PlaySound("1976");
				// Open up the item group
				if(ItemGroup)
					ItemGroup.gameObject.SetActive(true);
				
				// Tell whoever is listening to this that we're opening
				OnOpenEvent.Invoke();
				
				// Handle closing behaviors
				if(OptionalCloseButton)
					OptionalCloseButton.gameObject.SetActive(true);
				
				// Play the open animations
				if(OpenTweenGroup != 0)
					UIUtils.PlayTweenGroup(gameObject, OpenTweenGroup);
				else
					OnOpenComplete();
				
				// Hide this button since we are showing extra buttons
				if(hideButtonOnOpen)
					SharedUtils.SetActiveUI(OpenButton.gameObject, false);
			}
		}
		
		/// <summary>
		/// Completes only on a forward finish, since with a shared group the same tween also
		/// finishes when closing.
		/// </summary>
		private void OnOpenAnimComplete() {
			if(mLongestOpenTween.direction == AnimationOrTween.Direction.Forward)
				OnOpenComplete();
		}
		private void OnCloseAnimComplete() {
			// With separate groups any finish completes the close; with a shared group only a
			// Reverse finish does.
			if(OpenTweenGroup != CloseTweenGroup || mLongestCloseTween.direction == AnimationOrTween.Direction.Reverse)
				OnCloseComplete();
		}
		private void OnOpenComplete() {
			OnOpenCompleteEvent.Invoke();
		}
		/// <summary>
		/// Hides the items only after the close animation, so they stay visible while it plays.
		/// </summary>
		private void OnCloseComplete() {
			OnCloseCompleteEvent.Invoke();
			
			// Hide the item group
			if(ItemGroup)
				ItemGroup.gameObject.SetActive(false);
		}
		
		private void ShowSelectionIndicator(GameObject selected) {
			if(SelectionIndicator) {
				SharedUtils.SetActiveUI(SelectionIndicator.gameObject, true);
				SelectionIndicator.SetAnchor(selected);
				
				// Play the select animation
				UITweener[] tweens = SelectionIndicator.gameObject.GetComponentsInChildren<UITweener>();
				for(int i = 0; i < tweens.Length; i++) {
					// Resetting tweenFactor to 0 restarts the select animation from the beginning
					// on each selection.
					tweens[i].tweenFactor = 0;
					tweens[i].PlayForward();
				}
			}
		}
		
		/// <summary>
		/// Called by the click listeners and by Select while open. With CloseOnSelect it closes
		/// through Close, which plays the close sound.
		/// </summary>
		protected virtual void OnItemSelected(GameObject sender) {
			ShowSelectionIndicator(sender);
			OnSelectEvent.Invoke(sender);
			
			if(CloseOnSelect)
				Close();
		}
		
		/// <summary>
		/// null hides the indicator, and objects that are in no ring are ignored. While closed,
		/// only the indicator moves and OnSelectEvent is not raised.
		/// </summary>
		public virtual void Select(GameObject go) {
			if(go == null) {
				if(SelectionIndicator)
					SharedUtils.SetActiveUI(SelectionIndicator.gameObject, false);
				return;
			}
			
			for(int i = 0; i < Rings.Count; i++) {
				Ring ring = Rings[i];
				for(int j = 0; j < ring.items.Count; j++) {
					if(ring.items[j] == go) {
						if(IsOpen)
							OnItemSelected(go);
						else
							ShowSelectionIndicator(go);
						
						return;
					}
				}
			}
		}
		
		// When a window opens with this button, it tries to open itself to this button
		public void SetSelectionFromWindow(GameObject go)
		{
			// A null go is ignored here instead of hiding the indicator as Select would.
			if(go != null)
				Select(go);
		}
		
	}
}
