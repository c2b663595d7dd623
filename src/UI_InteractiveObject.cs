/*
 * Each managed update shows the objects in m_objects while the local avatar is within m_distance
 * (inclusive) of this transform, and hides them beyond that.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_InteractiveObject:ManagedBehaviour 
{
	public Transform   m_player;
	public float       m_distance;
	public GameObject[] m_objects;

	public override void MUpdate()
	{
		base.MUpdate();

		if(Avatar_Local.instance == null)
			return;
		
		float _distance = Vector3.Distance(Avatar_Local.instance.transform.position, transform.position);

		foreach (GameObject obj in m_objects)
		{
			obj.SetActive(_distance <= m_distance);
		}
	}
}
