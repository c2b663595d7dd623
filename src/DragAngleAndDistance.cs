/*
 * Turns NGUI press and drag events on this object into an angle and a distance, both measured from
 * where the press began. OnPress caches the UICamera once and records the start point. OnDrag
 * refreshes the angle and distance. Update then flags isDragging for any frame in which the
 * distance changed while the button was held.
 */
using UnityEngine;

public class DragAngleAndDistance : MonoBehaviour
{
    public UICamera uiCam;

    public bool buttonDown = false, isDragging = false;
    public float holdTime = 0f;
    public float dragThreshold = 0f;
    public float dragAngle = 0f;
    public float dragDistance = 0f, lastDragDistance = 0f;

    public Vector3 startTouchPos;
    public Vector3 currentDragPos;

    bool gotUICam = false;

    void SetDragThreshold()
    {
        uiCam.touchDragThreshold = dragThreshold;
        uiCam.mouseDragThreshold = dragThreshold;
    }

    public void Reset()
    {
        isDragging = false;

        holdTime = 0;
        dragAngle = 0;
        dragDistance = 0;
    }

    void OnPress(bool isPressed)
    {
        // The lookup repeats on every press until a UICamera is found, and each null result is
        // logged.
        if (!gotUICam)
        {
            uiCam = UICamera.current;

            if (uiCam != null)
            {
                gotUICam = true;
                SetDragThreshold();
            }
            else
            {
                Dbg.LogError("UICAMERA IS NULL!");
            }
        }

		
        // This runs on release as well as on press, so after a release startTouchPos holds the
        // release point.
        startTouchPos = UICamera.currentTouch.pos;

        buttonDown = isPressed;
    }

    void OnDragStart()
    {
    }

    void OnDrag(Vector2 delta)
    {
        if (UICamera.touchCount == 1)
        {
            currentDragPos = UICamera.currentTouch.pos;
            dragAngle = GetAngle(startTouchPos, currentDragPos);
            dragDistance = GetDistance(startTouchPos, currentDragPos);
        }
    }

    void OnDragEnd()
    {
        isDragging = false;

        holdTime = 0;
    }

    public float GetDistance(Vector3 p1, Vector3 p2)
    {
        float distance = Vector3.Distance(p1, p2);
        return distance;
    }

    //returns angle in Degrees
    public float GetAngle(Vector3 p1, Vector3 p2)
    {
        // Atan2 returns values from -180 to 180, and negative results are wrapped so the angle
        // lies in [0, 360) counterclockwise from +x. For example, start (0,0) and current (0,-5)
        // gives -90, which is returned as 270.
        float deltaX = p2.x - p1.x;
        float deltaY = p2.y - p1.y;
        float angle = Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg;
        if (angle < 0)
        {
            angle += 360;
        }
        return angle;
    }

    void Update()
    {
        if (buttonDown)
        {
            // Any change in distance since the previous frame counts as dragging, so holding still
            // in the middle of a drag reads false.
            if (dragDistance > lastDragDistance || dragDistance < lastDragDistance) isDragging = true;
            else isDragging = false;
        }
        else
        {
            isDragging = false;
        }

        lastDragDistance = dragDistance;

    }

}
