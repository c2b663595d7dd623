/*
 * Shows a world-space button when the local avatar is standing close by. Each frame it turns the
 * button toward the UI camera and checks distance, height and movement state, then plays tween
 * group 5 forward or back. _isShown makes each tween play once per change. Subclasses can veto
 * showing through AllowButtonTween and act on clicks by overriding BtnClicked.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_InteractiveButton : ManagedBehaviour
{
    public GameObject button;
    private EventDelegate _buttonTweenEvent;
    private UICamera _uiCam;
    public float activationDistance = 3f;
    private bool _isShown = true;

    /// <summary>
    /// Draws the box collider in object space and a sphere around the object as an editor aid.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        BoxCollider box = GetComponent<Collider>() as BoxCollider;
        if (box != null)
        {
            Gizmos.color = new Color(0.4f, 0.4f, 1f, 0.4f);
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
            Gizmos.DrawCube(box.center, box.size);
            Gizmos.color = new Color(0.6f, 0.6f, 1f, 0.8f);
            Gizmos.DrawWireCube(box.center, box.size);
            Gizmos.matrix = Matrix4x4.identity;
        }
        Gizmos.color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
        Gizmos.DrawSphere(transform.position, activationDistance * 2f);
    }

    /// <summary>
    /// Looked up lazily and cached; the lookup is retried on every access while it is null.
    /// </summary>
    private UICamera uiCam
    {
        get
        {
            if (_uiCam == null)
            {
                _uiCam = UICamera.FindCameraForLayer(GetLayer.UI3D(false));
            }
            return _uiCam;
        }
    }

    /// <summary>
    /// Puts the root on the interact layer and its first child, with all its descendants, on the
    /// UI3D layer; there must be at least one child. _isShown starts true, so the button stays
    /// hidden until a frame out of range plays the out tween.
    /// </summary>
    public override void MStart()
    {
        base.MStart();
        SharedUtils.SetLayer(gameObject, GetLayer.PlayerInteract(false), false);
        Transform child = gameObject.transform.GetChild(0);
        SharedUtils.SetLayer(child.gameObject, GetLayer.UI3D(false), true);
        SharedUtils.SetActiveUI(button, false);
    }

    public override void MUpdate()
    {
        base.MUpdate();
        if (PlayerCamera.instance.cachedCamera == null || Avatar_Local.instance == null)
        {
            return;
        }

        // Copying the camera's x makes the look direction's x zero, so the button only tilts
        // toward the camera. A button at (5,0,0) with the camera at (0,3,-4) faces along (0,3,-4).
        Vector3 lookFrom = gameObject.transform.position;
        if (uiCam != null)
        {
            lookFrom.x = uiCam.transform.position.x;
            Vector3 lookDirection = uiCam.transform.position - lookFrom;
            button.transform.rotation = Quaternion.LookRotation(lookDirection);
        }

        Vector3 buttonPosition = transform.position;
        Vector3 avatarPosition = Avatar_Local.instance.transform.position;
        float distance = Vector3.Distance(buttonPosition, avatarPosition);
        // Height only limits how far the avatar stands above the button; an avatar below it any
        // distance still passes. Mover state 0 is also required.
        bool shouldShow = AllowButtonTween() && Avatar_Local.instance.Mover.State == 0 && avatarPosition.y - buttonPosition.y <= 2f && distance <= activationDistance;
        if (shouldShow)
        {
            ButtonTweenIn();
        }
        else
        {
            ButtonTweenOut();
        }
    }

    public virtual bool AllowButtonTween()
    {
        return true;
    }

    /// <summary>
    /// Toggling the button off and on restarts it before the forward tween plays.
    /// </summary>
    public void ButtonTweenIn()
    {
        if (_isShown)
        {
            return;
        }
        SharedUtils.SetActiveUI(button, false);
        SharedUtils.SetActiveUI(button, true);
        _isShown = true;
        UIUtils.PlayTweenGroup(gameObject, 5, true, true, -1f, false, -1f, -1f);
    }

    public void ButtonTweenOut()
    {
        if (!_isShown)
        {
            return;
        }
        _isShown = false;
        UIUtils.PlayTweenGroup(gameObject, 5, false, true, -1f, false, -1f, -1f);
    }

    /// <summary>
    /// Hides the button and resets its scale to one.
    /// </summary>
    public void DisableButton()
    {
        SharedUtils.SetActiveUI(button, false);
        button.transform.localScale = SharedUtils.One;
    }

    public virtual void BtnClicked()
    {
    }
}
