/*
 * Puts two groups of objects into a start state and flips them on demand. MStart turns each
 * m_startOnObjects entry on and each m_startOffObjects entry off. ToggleGameObjects inverts every
 * object's own active flag, so both groups swap state on each call.
 */
using UnityEngine;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_ToggleGameObects : ManagedBehaviour
{
	public GameObject[] m_startOnObjects;
	public GameObject[] m_startOffObjects;
	
	public override void MStart()
	{
		base.MStart();
		
		if(m_startOnObjects != null)
		{
			for(int i = 0; i <= m_startOnObjects.Length - 1; i++)
			{
				m_startOnObjects[i].SetActive(true);
			}
		}
		
		if(m_startOffObjects != null)
		{
			for(int i = 0; i <= m_startOffObjects.Length - 1; i++)
			{
				m_startOffObjects[i].SetActive(false);
			}
		}
	}
	
	public void ToggleGameObjects()
	{
		if(m_startOnObjects != null)
		{
			for(int i = 0; i <= m_startOnObjects.Length - 1; i++)
			{
				if(m_startOnObjects[i].activeSelf == true)
				{
					m_startOnObjects[i].SetActive(false);
				}
				else
				{
					m_startOnObjects[i].SetActive(true);
				}
			}
		}
		
		if(m_startOffObjects != null)
		{
			for(int i = 0; i <= m_startOffObjects.Length - 1; i++)
			{
				// Logs once for each object in this group.
				Dbg.Log("OBJECT TOGGLE");
				if( m_startOffObjects[i].activeSelf == true)
				{
					m_startOffObjects[i].SetActive(false);
				}
				else
				{
					m_startOffObjects[i].SetActive(true);
				}
			}
		}
	}
}
