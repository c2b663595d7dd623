/*
 * Turns raw touch input into per-frame gesture flags and runs a selection state machine over
 * registered Touchable objects; when nothing is selected, input falls through to the camera and
 * avatar navigation. On each MUpdate, touches are copied into a two-slot static cache, then tap,
 * hold and multi-touch flags are derived from slots 0 and 1, and finger spread and twist become
 * zoomDelta and rotateDelta. After that come touch-start tracking, the handler for the current
 * TouchSelectionState, and release tracking, in that order. Hit tests raycast only layers enabled
 * by the active layer mode, which Init sets. The cache, touch count, press flag and mouse button
 * flags are static and shared by every instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TouchManager : SingletonManagerBase<TouchManager>
{
    /// <summary>
    /// Sizes touchCache. UpdateTouchPhasesAndPositions treats a touch count exactly equal to this
    /// as multi-touch, so two fingers count as multi-touch but three (count 3) do not.
    /// </summary>
    private const int MAX_TOUCHES = 2;

    /// <summary>
    /// Raised once per touch, on the frame slot 0 reports BEGAN, before _currentStartTouch is set.
    /// </summary>
    public Action OnAnyTouch;

    /// <summary>
    /// Raised by MUpdate on a tap frame while the state is None with no touchable under the finger,
    /// or a pass-through one, and only when UpdateCamera did not use the input.
    /// </summary>
    public Action OnTapNothing;

    /// <summary>
    /// Called with true once a fall-through touch has been down 0.15 s, and with false when slot 0
    /// later reports ENDED or CANCELED. _touchHold keeps each value from repeating.
    /// </summary>
    public Action<bool> OnTouchHold;

    public bool useUnityRemote;

    /// <summary>
    /// Walked in list order by GetTouchableAtPos, so an earlier layer wins over a later one when
    /// both contain a hit. Register and Unregister find layers here by name.
    /// </summary>
    [FancyList ("Touchable Layers")]
    public TouchableLayerList touchableLayers;

    /// <summary>
    /// Each mode lists the layer names that are hit-testable. Index 0 is the fallback for an empty
    /// name, so the list needs at least one entry.
    /// </summary>
    [FancyList ("Touchable Layer Modes")]
    public TouchableLayerModeList touchableLayerModes;

    /// <summary>
    /// When set, MUpdate returns before reading input, so the cache and every derived flag keep
    /// their last values. NonSerialized, so it always starts false.
    /// </summary>
    [NonSerialized]
    public bool blockAllTouches;

    /// <summary>
    /// Applied in Init. An empty name selects touchableLayerModes[0].
    /// </summary>
    public string defaultTouchableLayerMode = string.Empty;

    /// <summary>
    /// Phase of slot 0 this frame. It is CANCELED whenever no touch is counted, because
    /// GetTouchPhase defaults to it.
    /// </summary>
    private TouchPhaseEnum _currentTouchPhase;

    /// <summary>
    /// Refreshed only on frames with exactly two touches; otherwise it keeps its last value.
    /// </summary>
    private TouchPhaseEnum _currentTouchPhase2;

    private Vector2 _startTouchPos;

    private Vector2 _currentTouchPos;

    private Vector2 _currentTouchPos2;

    /// <summary>
    /// Set to the start position on BEGAN and to the current position at the end of every MUpdate.
    /// This gives per-frame travel and pan deltas, and makes travel 0 on the first frame.
    /// </summary>
    private Vector2 _previousTouchPos;

    /// <summary>
    /// Summed per frame and compared against DragDist (50) to tell a tap from a drag.
    /// </summary>
    private float _currentTouchTotalTravelDistance;

    /// <summary>
    /// Reset to 0 only on BEGAN and then increased every frame, so it is meaningful only while a
    /// touch is in progress. Compared against 0.25 s for taps and 0.15 s for OnTouchHold.
    /// </summary>
    private float _currentTouchDownTime;

    private bool _currentStartTouch;

    private bool _currentHoldOrDragTouch;

    private bool _currentTap;

    private bool _currentMultiTouch;

    private Vector2 _currentMultiTouchCenter;

    /// <summary>
    /// The touchable the state machine acts on: selected, hovered, held, dragged or rotated. The
    /// Dragging, Holding, Hovering and Selected handlers expect it to be non-null.
    /// SelectTouchable(null) and the None handler clear it together with returning to None.
    /// </summary>
    private Touchable _activeTouchable;

    /// <summary>
    /// Touchable that was under the finger when the current touch began. It is tracked apart from
    /// the selection, set by TouchStartTouchable and cleared by TouchReleaseTouchable.
    /// </summary>
    private Touchable _touchingTouchable;

    /// <summary>
    /// Decides which layers GetTouchableAtPos tests and whether HasWorldLayer allows avatar
    /// navigation.
    /// </summary>
    private TouchableLayerMode _activeTouchableLayerMode;

    private float? _dragDist;

    private float currentMultiTouchDist;

    /// <summary>
    /// Null on the first two-finger frame, so that frame seeds the value and yields a zero distance
    /// delta.
    /// </summary>
    private float? previousMultiTouchDist;

    private float currentMultiTouchRotation;

    /// <summary>
    /// Same seeding rule as previousMultiTouchDist, but for the finger-to-finger angle in degrees.
    /// </summary>
    private float? previousMultiTouchRotation;

    /// <summary>
    /// Null until two fingers change their distance by more than 1 px in a frame, and null again
    /// once multi-touch ends. Handlers and UpdateCamera treat non-null as "zoom gesture active".
    /// </summary>
    private float? zoomDelta;

    /// <summary>
    /// Null until a single frame twists by at least 5 degrees. After that it follows every frame's
    /// twist, scaled by pi/2, until multi-touch ends.
    /// </summary>
    private float? rotateDelta;

    /// <summary>
    /// True after OnTouchHold(true) has been raised and before the matching false.
    /// </summary>
    private bool _touchHold;

    /// <summary>
    /// A 0.15 s window restarted on each touch start. Avatar drag navigation waits for it to reach
    /// 0, so a second finger can arrive before walking starts.
    /// </summary>
    private float _multiTouchDetectTimer;

    /// <summary>
    /// Key into SelectionStates. The public setter changes state without calling any touchable
    /// enter or exit callback.
    /// </summary>
    private TouchSelectionState _currentSelectionState = TouchSelectionState.None;

    /// <summary>
    /// On the frame the press flag drops, this counts the slots just turned ENDED (for example 1
    /// after a single-finger touch), so the release is still seen. On the next frame it is 0.
    /// </summary>
    private static int _touchCount = 0;

    /// <summary>
    /// Set through OnPress. While false, device touches are not read and any active slots are wound
    /// down to ENDED and then CANCELED.
    /// </summary>
    private static bool isTouching = false;

    /// <summary>
    /// When true, MUpdate stops right after reading input, so no flags, states or camera updates
    /// run.
    /// </summary>
    private static bool _blockingIgnoredTouchRegions = false;

    /// <summary>
    /// Slot i holds touch index i modulo MAX_TOUCHES. Phases persist between frames, which the
    /// release path relies on.
    /// </summary>
    private static TouchItem[] touchCache = new TouchItem[MAX_TOUCHES];
    /// <summary>
    /// Scratch value filled and then stored into a slot. In the mouse path its position carries
    /// over between frames, so UpdateMousePosition computes its delta from it.
    /// </summary>
    static TouchItem touchItem;

    public static int TouchCount { get { return _touchCount; } }

    public TouchPhaseEnum CurrentTouchPhase { get { return _currentTouchPhase; } }

    public TouchPhaseEnum CurrentTouchPhase2 { get { return _currentTouchPhase2; } }

    public Vector2 StartTouchPos { get { return _startTouchPos; } }

    public Vector2 CurrentTouchPos { get { return _currentTouchPos; } }

    public Vector2 CurrentTouchPos2 { get { return _currentTouchPos2; } }

    public Vector2 PreviousTouchPos { get { return _previousTouchPos; } }

    public float CurrentTouchTotalTravelDistance { get { return _currentTouchTotalTravelDistance; } }

    public float CurrentTouchDownTime { get { return _currentTouchDownTime; } }

    public bool CurrentStartTouch { get { return _currentStartTouch; } }

    public bool CurrentHoldOrDragTouch { get { return _currentHoldOrDragTouch; } }

    public bool CurrentTap { get { return _currentTap; } }

    public bool CurrentMultiTouch { get { return _currentMultiTouch; } }

    public Vector2 CurrentMultiTouchCenter { get { return _currentMultiTouchCenter; } }

    public Touchable ActiveTouchable { get { return _activeTouchable; } }

    public Touchable TouchingTouchable { get { return _touchingTouchable; } }

    /// <summary>
    /// The setter bypasses all touchable callbacks. Callers must keep _activeTouchable consistent
    /// with the state they set.
    /// </summary>
    public TouchSelectionState CurrentSelectionState { get { return _currentSelectionState; } set { _currentSelectionState = value; } }

    /// <summary>
    /// Lazily defaults to 50 screen pixels. It is used both as the maximum travel for a tap and as
    /// the minimum distance to turn a hold into a drag.
    /// </summary>
    private float DragDist
    {
        get
        {
            if (_dragDist == null) _dragDist = 50;
            return _dragDist.Value;
        }
    }

    public override IEnumerator Init()
    {
        // Resets on every "LevelLoaded" message are registered before the default mode is applied.
        MessageDispatcher.AddListener("LevelLoaded", EventLevelLoaded);
        SetActiveTouchableLayerModeWithName(defaultTouchableLayerMode);
        yield return null;
    }
    
    /// <summary>
    /// Lets outside input sources set the shared press flag. The sender is passed through but not
    /// used.
    /// </summary>
    public void ExternalOnPress(GameObject sender, bool inPress)
    {
        OnPress(sender, inPress);
    }
    private void OnPress(GameObject sender, bool inPress)
    {
        isTouching = inPress;
    }

    /// <summary>
    /// Drops references to touchables from the previous level and cancels both slots. The next
    /// ProcessRealTouches then leaves them CANCELED with a count of 0, and no release callbacks are
    /// sent.
    /// </summary>
    public void EventLevelLoaded(IMessage inMessage)
    {
        _touchingTouchable = null;
        _activeTouchable = null;
        CurrentSelectionState = TouchSelectionState.None;
        ResetRealTouches();
        isTouching = false;
    }

    /// <summary>
    /// Valid only below the current count. For example, with one touch counted, id 1 is invalid and
    /// its getters return defaults.
    /// </summary>
    private static bool IsTouchValid(int id)
    {
        bool isValid = false;
        
        if (id < _touchCount)
        {
            isValid = true;
        }
        return isValid;
    }

    /// <summary>
    /// Returns false and Vector2.zero for an uncounted slot, so _currentTouchPos becomes zero on
    /// frames without touches.
    /// </summary>
    private static bool GetTouchPos(int id, out Vector2 pos)
    {
        bool isValid = IsTouchValid(id);
        
        if (isValid)
        {
            pos = touchCache[id].position;
        }
        else
        {
            pos = Vector2.zero;
        }
        return isValid;
    }

    private static bool GetTouchDeltaPos(int id, out Vector2 deltaPos)
    {
        bool isValid = IsTouchValid(id);
        
        if (isValid)
        {
            deltaPos = touchCache[id].deltaPosition;
        }
        else
        {
            deltaPos = Vector2.zero;
        }
        return isValid;
    }

    /// <summary>
    /// Defaults to CANCELED so callers see a finished phase when the slot is not counted.
    /// </summary>
    private static bool GetTouchPhase(int id, out TouchPhaseEnum phase)
    {
        phase = TouchPhaseEnum.CANCELED;
        bool isValid = IsTouchValid(id);
        
        if (isValid)
        {
            phase = touchCache[id].phase;
        }
        return isValid;
    }
    
    /// <summary>
    /// The per-frame entry used by MUpdate. It reads device touches through ProcessRealTouches.
    /// </summary>
    private static int ProcessTouches()
    {
        return ProcessRealTouches();
    }
    
    /// <summary>
    /// Maps the left button to slot 0 and the right button to slot 1. Each held button, or one
    /// released this frame, adds 1 to the count, so both buttons together give 2 and act as
    /// multi-touch. A press is taken only while the press flag is true; move and release frames are
    /// reported whatever that flag says.
    /// </summary>
    private static int ProcessMouseEvents()
    {
        _touchCount = 0;
        
        bool down = Input.GetMouseButtonDown(0);
        if (isTouching == false)
        {
            down = false;
        }
        
        // The down flag keeps a second BEGAN from being reported for a button already held. The
        // release frame reports ENDED with a count, which lets tap detection see it.
        if (down && !mouseLeftButtonDown)
        {
            mouseLeftButtonDown = true;
            
            touchItem.phase = TouchPhaseEnum.BEGAN;
            touchItem.position = Input.mousePosition;
            touchItem.deltaPosition = Vector2.zero;
            _touchCount++;
            
            touchCache[0] = touchItem;
        }
        else if (Input.GetMouseButtonUp(0) && mouseLeftButtonDown)
        {
            mouseLeftButtonDown = false;
            touchItem.phase = TouchPhaseEnum.ENDED;
            UpdateMousePosition();
            touchCache[0] = touchItem;
            _touchCount++;
        }
        else if (mouseLeftButtonDown)
        {
            touchItem.phase = TouchPhaseEnum.MOVED;
            UpdateMousePosition();
            touchCache[0] = touchItem;
            _touchCount++;
        }
        
        bool downRight = Input.GetMouseButtonDown(1);
        if (isTouching == false)
        {
            downRight = false;
        }
        
        // Same pattern for the right button into slot 1, sharing touchItem with the left button.
        if (downRight && !mouseRightButtonDown)
        {
            mouseRightButtonDown = true;
            
            touchItem.phase = TouchPhaseEnum.BEGAN;
            touchItem.position = Input.mousePosition;
            touchItem.deltaPosition = Vector2.zero;
            _touchCount++;
            
            touchCache[1] = touchItem;
        }
        else if (Input.GetMouseButtonUp(1) && mouseRightButtonDown)
        {
            mouseRightButtonDown = false;
            touchItem.phase = TouchPhaseEnum.ENDED;
            UpdateMousePosition();
            touchCache[1] = touchItem;
            _touchCount++;
        }
        else if (mouseRightButtonDown)
        {
            touchItem.phase = TouchPhaseEnum.MOVED;
            UpdateMousePosition();
            touchCache[1] = touchItem;
            _touchCount++;
        }
        return _touchCount;
    }
    
    /// <summary>
    /// Persist across frames. SetupDenItemDragOut sets the left flag, so the mouse path reports
    /// MOVED without a physical click.
    /// </summary>
    static bool mouseLeftButtonDown = false;
    static bool mouseRightButtonDown = false;
    
    private static void UpdateMousePosition()
    {
        // The delta is measured from touchItem's stored position, that is, where it was last
        // written.
        Vector2 newPosition = Input.mousePosition;
        touchItem.deltaPosition = newPosition - touchItem.position;
        touchItem.position = newPosition;
    }
    
    private static void ResetRealTouches()
    {
        // Only phases change. _touchCount is left as it is, and the next ProcessRealTouches
        // recomputes it.
        for (int i = 0; i < MAX_TOUCHES; ++i)
        {
            touchCache[i].phase = TouchPhaseEnum.CANCELED;
        }
    }
    
    private static int ProcessRealTouches()
    {
        // Winding down: BEGAN, MOVED and STATIONARY slots become ENDED for one frame and are
        // counted, while ENDED or CANCELED slots become CANCELED. With one finger held when the
        // flag drops: frame 1 has slot 0 ENDED and count 1, frame 2 has slot 0 CANCELED and count
        // 0. The return value is 0, but _touchCount carries the real count.
        if (!isTouching)
        {
            _touchCount = 0;
            
            for (int ti = 0; ti < MAX_TOUCHES; ++ti)
            {
                switch (touchCache[ti].phase)
                {
                    case TouchPhaseEnum.BEGAN:
                    case TouchPhaseEnum.MOVED:
                    case TouchPhaseEnum.STATIONARY:
                        touchCache[ti].phase = TouchPhaseEnum.ENDED;
                        _touchCount++;
                        break;
                    default:
                        touchCache[ti].phase = TouchPhaseEnum.CANCELED;
                        break;
                }
            }
            return 0;
        }
        
        // _touchCount comes from Input.touchCount, and slots are filled by touch index. With three
        // fingers the count is 3 and IsTouchValid accepts any id below 3.
        _touchCount = Input.touchCount;
        for (int i = 0; i < _touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            int id = i;
            
            // Touch indices can reach MAX_TOUCHES or more, and the cache has only MAX_TOUCHES slots.
            // With 2 slots, touch 2 folds onto slot 0 and touch 3 onto slot 1, so a later touch
            // overwrites an earlier one in the same frame.
            if (id >= MAX_TOUCHES)
            {
                // This should not arrise, just put it here to avoid nasty overflow crashes when table
                // cache size changes.
                id %= MAX_TOUCHES;
            }
            
            // Positions are Unity screen pixels with the origin at bottom-left, stored as given.
            touchItem.deltaPosition = touch.deltaPosition;
            touchItem.position = touch.position;
            
            switch (touch.phase)
            {
                case UnityEngine.TouchPhase.Ended:
                    touchItem.phase = TouchPhaseEnum.ENDED;
                    break;
                case UnityEngine.TouchPhase.Canceled:
                    touchItem.phase = TouchPhaseEnum.CANCELED;
                    break;
                case UnityEngine.TouchPhase.Began:
                    touchItem.phase = TouchPhaseEnum.BEGAN;
                    break;
                case UnityEngine.TouchPhase.Moved:
                    touchItem.phase = TouchPhaseEnum.MOVED;
                    break;
                case UnityEngine.TouchPhase.Stationary:
                    touchItem.phase = TouchPhaseEnum.STATIONARY;
                    break;
            }
            
            touchCache[id] = touchItem;
        }
        
        return _touchCount;
    }
    
    public TouchableLayer GetTouchableLayer(string inName)
    {
        // Linear search by name that returns the first match. It returns null when no layer has
        // that name, which callers log as an error.
        foreach (TouchableLayer layer in touchableLayers)
        {
            if (layer.name == inName)
            {
                return layer;
            }
        }
        return null;
    }

    public void SetActiveTouchableLayerMode(TouchableLayerMode inMode)
    {
        Log("Set active touchable layer mode to: " + inMode.name);
        // Takes effect on the next hit test or HasWorldLayer check. inMode must be non-null
        // because its name is logged.
        _activeTouchableLayerMode = inMode;
    }

    public void SetActiveTouchableLayerModeWithName(string inName)
    {
        // A null or empty name falls back to the first mode.
        if (string.IsNullOrEmpty(inName))
        {
            SetActiveTouchableLayerMode(touchableLayerModes[0]);
            return;
        }
        
        foreach (TouchableLayerMode mode in touchableLayerModes)
        {
            if (mode.name == inName)
            {
                SetActiveTouchableLayerMode(mode);
                return;
            }
        }
        // An unknown name only logs. The previous mode stays, and it is unset if this call came
        // from Init.
        Dbg.LogError("InputManager: Can't find touch layer set with name: " + inName);
    }
    
    public void RegisterTouchable(string inLayerName, Touchable inTouchable)
    {
        var layer = GetTouchableLayer(inLayerName);
        if (layer != null)
        {
            // No duplicate check: registering the same touchable twice adds two entries, and each
            // Unregister removes only one.
            layer.registeredTouchables.Add(inTouchable);
        }
        else
        {
            Dbg.LogError("Failed register touchable " + inLayerName + ":" + inTouchable.gameObject.name);
        }
    }
    
    public void UnregisterTouchable(string inLayerName, Touchable inTouchable)
    {
        var layer = GetTouchableLayer(inLayerName);
        if (layer != null)
        {
            layer.registeredTouchables.Remove(inTouchable);
        }
        else
        {
            Dbg.LogError("Failed unregister touchable " + inLayerName + ":" + inTouchable.gameObject.name);
        }
    }
    
    /// <summary>
    /// Jumps straight into Dragging for a given touchable without calling TouchDragStart. It sets
    /// the press flag and the left mouse flag so input reads as an ongoing press. The BEGAN phase
    /// set here is overwritten by the next UpdateTouchPhasesAndPositions.
    /// </summary>
    public void SetupDenItemDragOut(Touchable inDraggingTouchable)
    {
        OnPress(null, true);
        _activeTouchable = inDraggingTouchable;
        _currentSelectionState = TouchSelectionState.Dragging;
        mouseLeftButtonDown = true;
        _currentTouchPhase = TouchPhaseEnum.BEGAN;
    }
    
    /// <summary>
    /// Casts a ray through the camera from slot 0's screen position. It returns false with an empty
    /// hit when no touches are counted or the camera is null. inLayerMask is a layer index, not a
    /// bitmask: layer 8 becomes mask 1 &lt;&lt; 8 = 256. It defaults to the collider's own layer.
    /// </summary>
    public static bool TouchedCollider(int inID, Collider inCollider, Camera inCam, out RaycastHit outRaycastHit, int? inLayerMask = null)
    {
        outRaycastHit = new RaycastHit();
        if (_touchCount == 0 || inCam == null)
        {
            return false;
        }
        
        bool touched = false;
        Vector2 pos;
        GetTouchPos(0, out pos);
        Ray ray = inCam.ScreenPointToRay(pos);
        if (inLayerMask == null)
        {
            inLayerMask = inCollider.gameObject.layer;
        }
        
        Dbg.DrawRay(ray.origin, ray.direction * 500, Color.white);
        int mask = 1 << inLayerMask.Value;
        
        // RaycastAll returns every hit along the ray, so another collider in front on the same
        // layer does not block this one.
        RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Infinity, mask);
        
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; ++i)
            {
                if (hits[i].collider == inCollider)
                {
                    touched = true;
                    outRaycastHit = hits[i];
                }
            }
        }
        return touched;
    }

    private void ResetMultitouchTimer()
    {
        // 0.15 s delay before avatar drag navigation may begin, restarted on each BEGAN.
        _multiTouchDetectTimer = 0.15f;
    }

    private float GetTouchRotation(float inPreviousRotation)
    {
        float angle = 0;
        float deltaAngle = 0;
        angle = GetAngle(_currentTouchPos, _currentTouchPos2);
        deltaAngle = Mathf.DeltaAngle(inPreviousRotation, angle);
        if (Mathf.Abs(deltaAngle) > 15)
        {
            deltaAngle *= (Mathf.PI / 2);
        }
        else
        {
            angle = 0;
            deltaAngle = 0;
        }
        return angle;
    }

    /// <summary>
    /// Returns the direction from inPos1 to inPos2 as 0..360 degrees counter-clockwise from +x.
    /// Vector2.Angle alone is unsigned (0..180), and a positive cross z means the direction points
    /// below the x-axis, so the angle is mirrored. Example: direction (0,1) gives 90 and (0,-1)
    /// gives 270.
    /// </summary>
    private float GetAngle(Vector2 inPos1, Vector2 inPos2)
    {
        Vector2 dir = inPos2 - inPos1;
        Vector2 right = new Vector2(1, 0);
        float angle = Vector2.Angle(dir, right);
        if (Vector3.Cross(dir, right).z > 0)
        {
            angle = 360 - angle;
        }
        return angle;
    }

    private bool IgnoreIgnoredTouchRegions()
    {
        // Returns the static region flag that MUpdate checks right after reading input.
        return _blockingIgnoredTouchRegions;
    }

    /// <summary>
    /// Derives the frame's gesture flags from slots 0 and 1. BEGAN resets the start position,
    /// timers and travel before they accumulate, so travel starts at 0. A tap is ENDED with travel
    /// of at most 50 px and at most 0.25 s down. Example: 12 px of drift over 0.2 s is a tap, while
    /// 60 px is not.
    /// </summary>
    private void UpdateTouchPhasesAndPositions()
    {
        _currentMultiTouch = false;
        GetTouchPhase(0, out _currentTouchPhase);
        _currentStartTouch = false;

        if (_currentTouchPhase == TouchPhaseEnum.BEGAN)
        {
            GetTouchPos(0, out _startTouchPos);
            _previousTouchPos = _startTouchPos;
            _currentTouchDownTime = 0;
            _currentTouchTotalTravelDistance = 0;
            ResetMultitouchTimer();
            if (OnAnyTouch != null)
            {
                OnAnyTouch();
            }
            _currentStartTouch = true;
        }

        GetTouchPos(0, out _currentTouchPos);
        // Requires exactly MAX_TOUCHES. With three fingers the count is 3, multi-touch stays
        // false, and the slot 1 fields keep stale values.
        if (_touchCount == MAX_TOUCHES)
        {
            _currentMultiTouch = true;
            GetTouchPhase(1, out _currentTouchPhase2);
            GetTouchPos(1, out _currentTouchPos2);
        }

        if (_multiTouchDetectTimer > 0)
        {
            // Clamp01 stops the timer at 0. Its starting value of 0.15 is below the upper bound of
            // 1, so only the lower bound matters.
            _multiTouchDetectTimer = Mathf.Clamp01(_multiTouchDetectTimer - Time.deltaTime);
        }

        _currentTouchDownTime += Time.deltaTime;
        // Travel is measured from the position stored at the end of the previous MUpdate, so it
        // sums per-frame steps rather than distance from the start.
        _currentTouchTotalTravelDistance += Vector2.Distance(_currentTouchPos, _previousTouchPos);
        _currentTap = false;
        if (_currentTouchPhase == TouchPhaseEnum.ENDED && _currentTouchTotalTravelDistance <= DragDist && _currentTouchDownTime <= 0.25f)
        {
            _currentTap = true;
        }

        _currentHoldOrDragTouch = false;
        // True for MOVED or STATIONARY only, so BEGAN, ENDED and CANCELED frames never count as
        // hold or drag.
        if (_currentTouchPhase == TouchPhaseEnum.MOVED || _currentTouchPhase == TouchPhaseEnum.STATIONARY)
        {
            _currentHoldOrDragTouch = true;
        }
    }

    /// <summary>
    /// Turns two-finger motion into zoom and rotation deltas. On the first two-finger frame,
    /// previous distance and angle are seeded and both deltas are 0. After that, deltas are per
    /// frame. Leaving multi-touch resets everything to null or 0, so a new pinch starts fresh.
    /// </summary>
    private void UpdateMultiTouchZoomAndRotation()
    {
        if (_currentMultiTouch)
        {
            bool invertKeyDown = false;
            if (invertKeyDown && !useUnityRemote) //Useful for testing from unity editor
            {
                zoomDelta = (_currentTouchPos.y - _previousTouchPos.y) / 5;
                _currentMultiTouchCenter = Input.mousePosition;
            }
            else
            {
                // Vector3.Distance on the implicitly widened Vector2 values gives the same result
                // as a 2D distance.
                currentMultiTouchDist = Vector3.Distance(_currentTouchPos, _currentTouchPos2);
                _currentMultiTouchCenter = (_currentTouchPos + _currentTouchPos2) / 2;
                currentMultiTouchRotation = GetAngle(_currentTouchPos, _currentTouchPos2);
                float distDelta = 0;
                float rotationDelta = 0;
                if (previousMultiTouchDist == null)
                {
                    previousMultiTouchDist = currentMultiTouchDist;
                }
                else
                {
                    distDelta = currentMultiTouchDist - previousMultiTouchDist.Value;
                    previousMultiTouchDist = currentMultiTouchDist;
                }
                if (previousMultiTouchRotation == null)
                {
                    previousMultiTouchRotation = currentMultiTouchRotation;
                }
                else
                {
                    // DeltaAngle wraps into -180..180, so a twist from 350 to 10 degrees gives
                    // +20, not -340.
                    rotationDelta = Mathf.DeltaAngle(previousMultiTouchRotation.Value, currentMultiTouchRotation);
                    previousMultiTouchRotation = currentMultiTouchRotation;
                }
                // Distance changes of 1 px or less set an existing zoomDelta to 0, so the camera
                // does not keep zooming while the fingers rest. Example: a 10 px spread gives
                // a zoomDelta of 0.2.
                if (Mathf.Abs(distDelta) > 1)
                {
                    zoomDelta = distDelta * 0.02f;
                }
                else if (zoomDelta != null)
                {
                    zoomDelta = 0;
                }

                // The 5 degree threshold applies only to starting rotation. Once non-null, even
                // small twists pass through: 6 degrees becomes about 9.42, and 2 degrees becomes
                // about 3.14.
                if (rotateDelta == null)
                {
                    if (Mathf.Abs(rotationDelta) >= 5)
                    {
                        rotateDelta = rotationDelta * (Mathf.PI / 2);
                    }
                }
                else
                {
                    rotateDelta = rotationDelta * (Mathf.PI / 2);
                }
            }
        }
        else
        {
            // Only these fields reset; _currentMultiTouchCenter keeps its last value.
            previousMultiTouchDist = null;
            currentMultiTouchDist = 0;
            previousMultiTouchRotation = null;
            currentMultiTouchRotation = 0;
            zoomDelta = null;
            rotateDelta = null;
        }
    }

    private bool HasWorldLayer()
    {
        // True if the active mode lists a layer named "World". MUpdate uses this to allow avatar
        // tap and drag navigation.
        foreach (TouchableLayerModeLayerItem touchableLayerModeItem in _activeTouchableLayerMode.layers)
        {
            if (touchableLayerModeItem.name == "World")
            {
                return true;
            }
        }
        return false;
    }

    private Touchable GetTouchableAtPos(Vector2 inTouchPos)
    {
        // Walks layers in list order, skipping any not named by the active mode. It returns the
        // first touchable whose collider is hit, so an earlier layer beats a later one.
        for (int l = 0; l < touchableLayers.Count; ++l)
        {
            TouchableLayer touchableLayer = touchableLayers[l];
            
            bool layerEnabled = false;
            for (int i = 0; i < _activeTouchableLayerMode.layers.Count; ++i)
            {
                TouchableLayerModeLayerItem touchableLayerModeItem = _activeTouchableLayerMode.layers[i];
                if (touchableLayerModeItem.name == touchableLayer.name)
                {
                    layerEnabled = true;
                    break;
                }
            }
            
            if (!layerEnabled)
            {
                continue;
            }
            
            // Iterates backwards so RemoveAt does not shift entries still to be checked. Unity's
            // null comparison also catches destroyed objects.
            for (int i = touchableLayer.registeredTouchables.Count - 1; i >= 0; --i)
            {
                if (touchableLayer.registeredTouchables[i] == null || touchableLayer.registeredTouchables[i].gameObject == null)
                {
                    Dbg.LogError("Removing bad touchable");
                    touchableLayer.registeredTouchables.RemoveAt(i);
                }
            }
            
            // Sorts the stored list in place by z, ascending, on every call, so lower-z touchables
            // are tested first. List.Sort is not stable, so touchables with equal z may come out
            // in any order.
            touchableLayer.registeredTouchables.Sort((Touchable a, Touchable b) =>
            {
                if (a.transform.position.z == b.transform.position.z) return 0;
                return (a.transform.position.z < b.transform.position.z ? -1 : 1);
            });

            List<Touchable> touchableList = new List<Touchable>(touchableLayer.registeredTouchables);
            foreach (Touchable touchable in touchableList)
            {
                if (touchable == null)
                {
                    LogError("Touchable is NULL");
                    continue;
                }
                
                Collider colliderComponent = touchable.GetComponent<Collider>();
                if (colliderComponent == null && touchable.colliderRef == null)
                {
                    LogError("Touchable " + touchable.gameObject.name + " is missing collider");
                    continue;
                }
                
                // An explicit colliderRef takes priority over the touchable's own Collider
                // component.
                Collider collider = (touchable.colliderRef != null ? touchable.colliderRef : colliderComponent);
                // Without a customCamera, this needs PlayerCamera.instance to exist.
                Camera cam = (touchable.customCamera == null ? PlayerCamera.instance.cachedCamera : touchable.customCamera);
                
                RaycastHit hit;
                if (TouchedCollider(0, collider, cam, out hit))
                {
                    return touchable;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// rotateDelta is non-null while two fingers are down, because only the state handlers that
    /// entered Rotating required it. If a finger lifts, it becomes null again and the rotation is
    /// released.
    /// </summary>
    private void UpdateSelectionStateRotating()
    {
        // Leaving rotation returns to Selected and refills holdStartTimer, so the hold countdown
        // starts over before Holding can be entered again.
        if (rotateDelta == null)
        {
            if (_activeTouchable != null)
            {
                _activeTouchable.TouchRotateRelease();
                _activeTouchable.holdStartTimer = _activeTouchable.timeBeforeDrag;
            }
            CurrentSelectionState = TouchSelectionState.Selected;
        }
        else
        {
            if (_activeTouchable != null)
            {
                // currentRotation receives this frame's scaled delta, not an accumulated angle;
                // previousRotation keeps the prior frame's delta.
                _activeTouchable.previousRotation = _activeTouchable.currentRotation;
                _activeTouchable.currentRotation = rotateDelta.Value;
                _activeTouchable.TouchRotate();
            }
        }
    }

    private void UpdateSelectionStateDragging()
    {
        // Priority: rotation first, then single-finger drag, then release when no touch is
        // counted. The ENDED frame still counts 1 but is not a hold or drag, so nothing happens
        // until the count reaches 0.
        if (_activeTouchable.isRotatable && _currentMultiTouch && rotateDelta != null)
        {
            _activeTouchable.currentRotation = rotateDelta.Value;
            _activeTouchable.previousRotation = rotateDelta.Value;
            CurrentSelectionState = TouchSelectionState.Rotating;
            _activeTouchable.TouchRotateStart();
        }
        else if (_touchCount == 1)
        {
            if (_currentHoldOrDragTouch)
            {
                _activeTouchable.previousTouchPos = _activeTouchable.currentTouchPos;
                _activeTouchable.currentTouchPos = _currentTouchPos;
                // Example: a touchable startTouchPos of (100,100) with the finger at (130,90)
                // gives a deltaFromTouchStart of (30,-10).
                _activeTouchable.deltaFromTouchStart = _currentTouchPos - _activeTouchable.startTouchPos;
                _activeTouchable.deltaFromPreviousTouch = _currentTouchPos - _activeTouchable.previousTouchPos;
                _activeTouchable.TouchDrag();
                // In pan-zoom mode, the camera also gets the finger position so it can react to a
                // drag near the screen edge.
                if (PlayerCamera.instance != null && PlayerCamera.instance.Mode == PlayerCameraMode.PanZoom)
                {
                    PlayerCamera.instance.ProcessBorderDrag(_currentTouchPos);
                }
            }
        }
        else if (_touchCount == 0)
        {
            // Runs on the frame after ENDED, when the count has reached 0. The touchable stays
            // selected.
            _activeTouchable.TouchDragRelease();
            _activeTouchable.holdStartTimer = _activeTouchable.timeBeforeDrag;
            CurrentSelectionState = TouchSelectionState.Selected;
        }
    }

    private void UpdateSelectionStateHolding()
    {
        // Priority: rotation, then pinch-zoom passed to the camera, then single-finger hold or
        // drag start, then release when no touch is counted.
        if (_activeTouchable.isRotatable && _currentMultiTouch && rotateDelta != null)
        {
            CurrentSelectionState = TouchSelectionState.Rotating;
            _activeTouchable.TouchRotateStart();
        }
        else if (_currentMultiTouch && zoomDelta != null)
        {
            UpdateCamera();
        }
        else if (_touchCount == 1)
        {
            _activeTouchable.TouchHold();
            if (_activeTouchable.isDraggable)
            {
                // Measured from the touchable's startTouchPos. Example: a start of (200,200) and a
                // finger at (240,230) is exactly 50 px apart, so dragging begins.
                if (Vector2.Distance(_activeTouchable.startTouchPos, _currentTouchPos) >= DragDist)
                {
                    _activeTouchable.currentTouchPos = _currentTouchPos;
                    _activeTouchable.previousTouchPos = _currentTouchPos;
                    _activeTouchable.TouchDragStart();
                    CurrentSelectionState = TouchSelectionState.Dragging;
                }
            }
            else if (_activeTouchable.passThroughToWorldOnDrag)
            {
                Dbg.LogError("PASSTHROUGH!");
            }
        }
        else if (_touchCount == 0)
        {
            // Releases through TouchReleaseTouchable, which also clears _touchingTouchable, then
            // returns to Selected with a fresh hold timer.
            TouchReleaseTouchable(_activeTouchable);
            _activeTouchable.holdStartTimer = _activeTouchable.timeBeforeDrag;
            CurrentSelectionState = TouchSelectionState.Selected;
        }
    }

    private void UpdateSelectionStateHovering()
    {
        // While one finger moves or rests, the hover target is re-tested every frame. Moving onto
        // another hoverable switches the hover; moving off, or onto a non-hoverable, sends the
        // state to None. The None handler then clears _activeTouchable on the next frame.
        if (_touchCount == 1)
        {
            if (_currentHoldOrDragTouch)
            {
                var newTouchable = GetTouchableAtPos(_currentTouchPos);
                if (newTouchable != _activeTouchable)
                {
                    _activeTouchable.TouchHoverRelease();
                    if (newTouchable != null && newTouchable.isHoverable)
                    {
                        _activeTouchable = newTouchable;
                        _activeTouchable.currentTouchPos = _currentTouchPos;
                        _activeTouchable.previousTouchPos = _currentTouchPos;
                        _activeTouchable.TouchHoverStart();
                    }
                    else
                    {
                        CurrentSelectionState = TouchSelectionState.None;
                    }
                }
            }
        }
        else if (_touchCount == 0)
        {
            // Fires on the frame after the finger lifts, when the count has reached 0.
            _activeTouchable.TouchHoverRelease();
            _activeTouchable = null;
            CurrentSelectionState = TouchSelectionState.None;
        }
    }

    private void UpdateSelectionStateSelected()
    {
        // Priority: rotation, then the camera during a pinch or when no touch is counted, then
        // single-finger start, tap, and hold handling. Since start, tap and hold are exclusive per
        // frame, at most one of those runs.
        if (_activeTouchable.isRotatable && _currentMultiTouch && rotateDelta != null)
        {
            CurrentSelectionState = TouchSelectionState.Rotating;
            _activeTouchable.TouchRotateStart();
        }
        else if ((_currentMultiTouch && zoomDelta != null) || _touchCount == 0)
        {
            UpdateCamera();
        }
        else if (_touchCount == 1)
        {
            if (_currentStartTouch)
            {
                // This if-block manages the case when the user presses a touchable when the "requiresTapToSelect" setting is false.
                // In this situation, the touchable gets selected after the user let's go of it.
                if (_touchingTouchable != null && _touchingTouchable.requiresTapToSelect == false && _touchingTouchable.isSelectable)
                {
                    SelectTouchable(_touchingTouchable);
                }
            }
            else if (_currentTap)
            {
                if (_touchingTouchable == null)
                {
                    // A tap on empty space deselects, which calls TouchDeselect and returns to
                    // None.
                    SelectTouchable(null);
                }
                else
                {
                    if (_touchingTouchable.isTappable)
                    {
                        _touchingTouchable.TouchTap();
                    }
                    if (_touchingTouchable.requiresTapToSelect)
                    {
                        SelectTouchable(_touchingTouchable);
                    }
                }
            }
            else if (_currentHoldOrDragTouch)
            {
                var touchableAtPos = GetTouchableAtPos(_currentTouchPos);
                
                if (touchableAtPos == _activeTouchable)
                {
                    // The countdown only runs while the finger stays on the selected touchable.
                    // Example: with timeBeforeDrag 0.25 and 0.125 s frames, two frames bring it to
                    // 0 and the third switches to Holding.
                    if (_activeTouchable.holdStartTimer > 0)
                    {
                        _activeTouchable.holdStartTimer -= Time.deltaTime;
                    }
                    else
                    {
                        CurrentSelectionState = TouchSelectionState.Holding;
                    }
                }
                else
                {
                    // Holding or dragging away from the selection pans or zooms the camera
                    // instead.
                    UpdateCamera();
                }
            }
        }
    }

    /// <summary>
    /// Clears _activeTouchable every frame, so it is non-null only when this frame's logic picks
    /// one.
    /// </summary>
    private void UpdateSelectionStateNone()
    {
        _activeTouchable = null;
        if (_touchCount == 1)
        {
            if (_currentStartTouch)
            {
                //For tap to select, don't select immediately:
                if (_touchingTouchable != null && _touchingTouchable.requiresTapToSelect == false && _touchingTouchable.isSelectable) // this will be used when dealing with world objects and buttons
                {
                    SelectTouchable(_touchingTouchable);
                }
            }
            else if (_currentTap)
            {
                //Touch the touchable:
                if (_touchingTouchable != null && _touchingTouchable.isTappable)
                {
                    _touchingTouchable.TouchTap();
                }
                
                //For tap to select, select instead of (or in addition to) tapping:
                if (_touchingTouchable != null && _touchingTouchable.isSelectable && _touchingTouchable.requiresTapToSelect)
                {
                    SelectTouchable(_touchingTouchable);
                }
            }
            else if (_currentHoldOrDragTouch)
            {
                // Hovering starts only once the finger is moving or resting, never on the BEGAN
                // frame itself.
                Touchable newTouchable = GetTouchableAtPos(_currentTouchPos);
                if (newTouchable != null)
                {
                    if (newTouchable.isHoverable)
                    {
                        _activeTouchable = newTouchable;
                        CurrentSelectionState = TouchSelectionState.Hovering;
                        _activeTouchable.TouchHoverStart();
                    }
                    else if (newTouchable.passThroughToWorldOnDrag)
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps each state to its handler. It is built on first use, with delegates bound to this
    /// instance.
    /// </summary>
    private Dictionary<TouchSelectionState, Action> _selectionStates;

    private Dictionary<TouchSelectionState, Action> SelectionStates
    {
        get
        {
            if (_selectionStates == null)
            {
                _selectionStates = new Dictionary<TouchSelectionState, Action>{
                        {TouchSelectionState.Rotating, UpdateSelectionStateRotating},
                        {TouchSelectionState.Dragging, UpdateSelectionStateDragging},
                        {TouchSelectionState.Holding, UpdateSelectionStateHolding},
                        {TouchSelectionState.Hovering, UpdateSelectionStateHovering},
                        {TouchSelectionState.Selected, UpdateSelectionStateSelected},
                        {TouchSelectionState.None, UpdateSelectionStateNone},
                };
            }
            return _selectionStates;
        }
    }

    private void UpdateSelectionStates()
    {
        // A state without an entry in the map makes the lookup throw KeyNotFoundException.
        SelectionStates[_currentSelectionState]();
    }

    /// <summary>
    /// Selecting the already-active non-null touchable does nothing. TouchDeselect is sent only
    /// when leaving the Selected state, so leaving Holding or Dragging this way sends none. A
    /// selectable touchable gets its timers refilled and its positions reset to the current touch
    /// before TouchSelect.
    /// </summary>
    public void SelectTouchable(Touchable inTouchable)
    {
        if (inTouchable == _activeTouchable && inTouchable != null)
        {
            return;
        }

        if (_activeTouchable != null && CurrentSelectionState == TouchSelectionState.Selected)
        {
            _activeTouchable.TouchDeselect();
        }
        if (inTouchable == null)
        {
            _activeTouchable = null;
            CurrentSelectionState = TouchSelectionState.None;
        }
        
        if (inTouchable != null && inTouchable.isSelectable)
        {
            _activeTouchable = inTouchable;
            CurrentSelectionState = TouchSelectionState.Selected;
            _activeTouchable.downTime = 0;
            _activeTouchable.dragTimer = _activeTouchable.timeBeforeDrag;
            _activeTouchable.holdStartTimer = _activeTouchable.timeBeforeDrag;
            _activeTouchable.startTouchPos = _currentTouchPos;
            _activeTouchable.previousTouchPos = _currentTouchPos;
            _activeTouchable.currentTouchPos = _currentTouchPos;
            _activeTouchable.deltaFromTouchStart = Vector2.zero;
            _activeTouchable.deltaFromPreviousTouch = Vector2.zero;
            _activeTouchable.TouchSelect();
        }
    }

    private void TouchStartTouchable(Touchable inTouchable)
    {
        // Ignores null and repeat starts on the touchable already being touched, so TouchStart
        // fires once per touch.
        if (inTouchable == null || _touchingTouchable == inTouchable)
        {
            return;
        }
        
        _touchingTouchable = inTouchable;
        _touchingTouchable.isDown = true;
        _touchingTouchable.downTime = 0;
        _touchingTouchable.dragTimer = _touchingTouchable.timeBeforeDrag;
        _touchingTouchable.holdStartTimer = _touchingTouchable.timeBeforeDrag;
        _touchingTouchable.startTouchPos = _currentTouchPos;
        _touchingTouchable.previousTouchPos = _currentTouchPos;
        _touchingTouchable.currentTouchPos = _currentTouchPos;
        _touchingTouchable.deltaFromTouchStart = Vector2.zero;
        _touchingTouchable.deltaFromPreviousTouch = Vector2.zero;
        _touchingTouchable.TouchStart();
    }

    private void TouchReleaseTouchable(Touchable inTouchable)
    {
        if (inTouchable == null)
        {
            return;
        }
        // Sets and then clears _touchingTouchable, so after the call it is null whichever
        // touchable was passed.
        _touchingTouchable = inTouchable;
        _touchingTouchable.isDown = false;
        _touchingTouchable.currentTouchPos = _currentTouchPos;
        _touchingTouchable.TouchRelease();
        _touchingTouchable = null;
    }

    private void UpdateStartTouchingTouchable()
    {
        // Hit-tests only on a single-finger BEGAN frame. While a touchable is held, downTime grows
        // and TouchHold fires every frame the count is 1, including the ENDED frame.
        if (_touchCount == 1)
        {
            if (_touchingTouchable == null)
            {
                if (_currentStartTouch)
                {
                    Touchable newTouchable = GetTouchableAtPos(_currentTouchPos);
                    if (newTouchable != null)
                    {
                        TouchStartTouchable(newTouchable);
                    }
                }
            }
            else if (_touchingTouchable != null)
            {
                _touchingTouchable.downTime += Time.deltaTime;
                _touchingTouchable.TouchHold();
            }
        }
    }

    private void UpdateReleaseTouchingTouchable()
    {
        // Runs once the count reaches 0, which is the frame after ENDED, so the touchable gets
        // TouchRelease once.
        if (_touchCount == 0 && _touchingTouchable != null)
        {
            TouchReleaseTouchable(_touchingTouchable);
        }
    }

    /// <summary>
    /// The order matters. Gesture flags must exist before the zoom/rotate and state steps read
    /// them, and release runs after the state handler, so that handler still sees
    /// _touchingTouchable on the frame the count reaches 0.
    /// </summary>
    public override void MUpdate()
    {
        SharedUtils.CheckForAndroidQuit();

        if (blockAllTouches)
        {
            Dbg.LogError("blockAllTouches");
            return;
        }
        
        // The return value is ignored; later steps read _touchCount directly.
        ProcessTouches();

        if (IgnoreIgnoredTouchRegions())
        {
            return;
        }
        
        UpdateTouchPhasesAndPositions();
        
        UpdateMultiTouchZoomAndRotation();
        
        UpdateStartTouchingTouchable();
        
        UpdateSelectionStates();
        
        UpdateReleaseTouchingTouchable();
        
        // Falls through to camera and world input only while nothing is selected. Either no
        // touchable was under the finger, or the touched one passes drags through to the world and
        // is being dragged.
        if ((_currentSelectionState == TouchSelectionState.None && _touchingTouchable == null) ||
            (_currentSelectionState == TouchSelectionState.None && _touchingTouchable != null && (_touchingTouchable.passThroughToWorldOnDrag && _currentHoldOrDragTouch)))
        {
            // The camera gets first claim. In pan-zoom mode any counted touch is consumed, so tap,
            // hold and navigation run here only when the camera ignores the input, such as in
            // follow mode without a pinch.
            bool cameraUpdated = UpdateCamera();
            if (!cameraUpdated)
            {
                if (_currentTap && OnTapNothing != null)
                {
                    OnTapNothing();
                }
                if (OnTouchHold != null)
                {
                    if (!_touchHold)
                    {
                        if (_currentStartTouch || _currentHoldOrDragTouch)
                        {
                            // A hold is reported only after 0.15 s down, so a quick tap does not
                            // raise OnTouchHold(true).
                            if (_currentTouchDownTime >= 0.15f)
                            {
                                _touchHold = true;
                                OnTouchHold(true);
                            }
                        }
                    }
                    else if (_currentTouchPhase == TouchPhaseEnum.CANCELED || _currentTouchPhase == TouchPhaseEnum.ENDED)
                    {
                        _touchHold = false;
                        OnTouchHold(false);
                    }
                }
                if (Avatar_Local.instance != null && Avatar_Local.instance.Mover != null)
                {
                    bool hasWorldLayer = HasWorldLayer();
                    // A tap navigates to the tapped point. A drag navigates only after the 0.15 s
                    // multi-touch window has expired. Example: 0.1 s into a touch the timer is
                    // still 0.05, so the release branch runs.
                    if (hasWorldLayer && _currentTap)
                    {
                        Avatar_Local.instance.NavigatePlayerOnWorldTap(_currentTouchPos);
                    }
                    else if (hasWorldLayer && _touchCount >= 1 && _multiTouchDetectTimer <= 0)
                    {
                        Avatar_Local.instance.BeginNavigationTouch();
                        Avatar_Local.instance.NavigatePlayerOnWorldDrag(_currentTouchPos);
                    }
                    else
                    {
                        Avatar_Local.instance.ReleaseNavigationTouch();
                    }
                }
            }
        }
        // Must run last so the next frame's travel distance and pan delta cover exactly one frame.
        _previousTouchPos = _currentTouchPos;
    }

    /// <summary>
    /// Returns true when the camera used the input. Follow mode reacts only to pinch-zoom. Pan-zoom
    /// mode zooms around the two-finger centre; otherwise it starts a pan on the first touched
    /// frame and pans by the frame delta afterwards. With no touch it ends an active pan but
    /// returns false.
    /// </summary>
    private bool UpdateCamera()
    {
        bool updated = false;
        if (PlayerCamera.instance != null)
        {
            switch (PlayerCamera.instance.Mode)
            {
                case PlayerCameraMode.TargetLocalPlayer:
                    if (_touchCount != 0)
                    {
                        if (zoomDelta != null)
                        {
                            PlayerCamera.instance.Zoom(zoomDelta.Value);
                            updated = true;
                        }
                    }
                    break;
                case PlayerCameraMode.PanZoom:
                    if (_touchCount != 0)
                    {
                        if (zoomDelta != null)
                        {
                            PlayerCamera.instance.PanZoomToPosition(_currentMultiTouchCenter, zoomDelta.Value);
                            updated = true;
                        }
                        else if (!PlayerCamera.instance.isPanning)
                        {
                            PlayerCamera.instance.PanStart();
                            updated = true;
                        }
                        else
                        {
                            // Pans only on MOVED frames once the finger has left its start point
                            // by at least 0.01 px, and still reports the input as used.
                            if (_currentTouchPhase == TouchPhaseEnum.MOVED && Vector2.Distance(_startTouchPos, _currentTouchPos) >= 0.01f)
                            {
                                PlayerCamera.instance.Pan(_currentTouchPos - _previousTouchPos);
                            }
                            updated = true;
                        }
                    }
                    else if (PlayerCamera.instance.isPanning)
                    {
                        PlayerCamera.instance.PanRelease();
                    }
                    break;
            }
        }
        return updated;
    }
}
