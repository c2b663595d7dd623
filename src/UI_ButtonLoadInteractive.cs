/*
 * Plays a loaded animated prefab and keeps the local avatar attached to its "attach" child while
 * the animation runs, then restores the avatar and disables the linked gate. onClick starts one
 * action at a time, MUpdate holds the avatar in place each frame, and EndAction undoes the changes
 * StartAction made.
 */
using UnityEngine;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_ButtonLoadInteractive : ManagedBehaviour
{
	public InteractiveGate m_interactiveGate = null;

	public string m_action = null;

	private Object m_loadedObject = null;
	private GameObject m_instancedObject = null;
	private Animation m_animComponent = null;

	private bool m_inAction = false;

	private Transform m_follow;
	private Transform m_priorParent;

	public void onClick()
	{

		// m_inAction blocks a second start until EndAction clears it.
		if (m_inAction == false)
			StartAction();

	}

	private void StartAction()
	{
		m_inAction = true;

		Dbg.Log("Start Action");

		Avatar_Local.instance.Mover.enabled = false;

		m_loadedObject = Resources.Load(m_action);
		m_instancedObject = SharedUtils.Instance(m_loadedObject) as GameObject;

		m_priorParent = Avatar_Local.instance.transform.parent;
		m_follow = m_instancedObject.transform.FindChildByName("attach", false);

		m_animComponent = m_instancedObject.GetComponent<Animation>();
		// The default clip is rewound to zero before playing.
		m_animComponent[m_animComponent.clip.name].time = 0f;
		m_animComponent.Play();
	}

	public override void MUpdate()
	{
		base.MUpdate();

		// Snaps the avatar to the attach point every frame while playing. When playback stops,
		// EndAction runs, and once the destroyed object reads as null this block is skipped.
		if (m_instancedObject != null && m_animComponent != null)
		{
			if(m_animComponent.isPlaying)
			{
				Avatar_Local.instance.transform.parent = m_follow;
				Avatar_Local.instance.transform.localPosition = SharedUtils.Zero;
				Avatar_Local.instance.transform.localRotation = SharedUtils.Identity;
			}
			else
			{
				EndAction();
			}
		}
	}

	private void EndAction()
	{
		m_inAction = false;

		Avatar_Local.instance.transform.parent = m_priorParent;

		Dbg.Log("End Action");

		Avatar_Local.instance.Mover.enabled = true;

		Destroy(m_instancedObject);

		// The avatar and mover are restored before this check, so a missing gate only skips the
		// disabling.
		if (m_interactiveGate == null)
		{
			Dbg.LogError("Missing Interactive Gate on: " + this.gameObject.name);

			return;
		}

		m_interactiveGate.DisableGate();
	}
}
