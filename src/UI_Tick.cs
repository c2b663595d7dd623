/*
 * Animates the number on the attached UILabel from m_min to m_max, or the other way, over m_time
 * seconds after waiting m_delay seconds. It can play a sound on each counting frame. Reset picks
 * the start value and zeroes both timers; MStart calls it once, and calling it again restarts the
 * count.
 */
using UnityEngine;

[ManagedBehaviourManagerAttribute("WindowManager")]
public class UI_Tick : ManagedBehaviour 
{
	public enum EDirection
	{
		COUNT_UP,
		COUNT_DOWN,
	}

	public enum ESOUNDTYPE
	{
		None,
		Bonus,
		GemTotal
	}
	
	public ESOUNDTYPE soundType = ESOUNDTYPE.None;

	private UILabel m_label;
	
	public float m_time = 1.0f;
	public float m_max = 20000.0f;
	
	private float m_current = 0f;
	public float m_timer = 0f;
	public float m_delayTimer = 0f;
	public float m_delay = 0f;
	
	public float m_min = 0;
	
	public EDirection m_direction = EDirection.COUNT_UP;

	public override void MStart ()
	{
		base.MStart ();

		Reset ();
	}
	
	public void Reset()
	{
		m_label = gameObject.GetComponent<UILabel>();
		switch(m_direction)
		{
		case EDirection.COUNT_UP:
			m_current = m_min;
			break;
		case EDirection.COUNT_DOWN:
			m_current = m_max;
			break;
		}
		m_timer = 0.0f;
		m_delayTimer = 0.0f;
	}
	
	public override void MUpdate()
	{
		base.MUpdate();
		
		float difference = m_max - m_min;
		// The step is constant per second: counting from 0 to 20000 over 1 second with a 0.02 s
		// frame moves 400 per frame.
		float modVal = (difference / m_time) * Time.deltaTime;
		
		if(m_delayTimer < m_delay)
		{
			m_delayTimer += Time.deltaTime;
		}
		else if(m_timer < m_time)
		{
			m_timer += Time.deltaTime;
			switch(m_direction)
			{
			case EDirection.COUNT_UP:
				m_current += modVal;
				break;
			case EDirection.COUNT_DOWN:
				m_current -= modVal;
				break;
			}
			// Snaps to the end value on the last frame so the summed steps never leave the count
			// short.
			if(m_timer >= m_time)
				m_current = m_direction == EDirection.COUNT_UP ? m_max : m_min;
			m_current = Mathf.Clamp(m_current, m_min, m_max);

			// On COUNT_UP, m_current equals m_max on the final frame; other counting frames play
			// the per-step sound. No sound plays once m_timer reaches m_time.
			if(m_current == m_max)
			{
				if(soundType == ESOUNDTYPE.Bonus)
					SingletonManagerBase<AudioManager>.instance.PlaySound("17925");
				else if(soundType == ESOUNDTYPE.GemTotal)
					SingletonManagerBase<AudioManager>.instance.PlaySound("17922");
			}
			else
			{
				if(soundType == ESOUNDTYPE.Bonus)
					SingletonManagerBase<AudioManager>.instance.PlaySound("17923");
				else if(soundType == ESOUNDTYPE.GemTotal)
					SingletonManagerBase<AudioManager>.instance.PlaySound("17918");
			}
		}
		
		// Written every frame, including during the delay. With m_time at 0 the counting branch
		// never runs, so the label keeps its start value.
		m_label.text = SharedUtils.FormatNumber(Mathf.FloorToInt(m_current));
		
	}
}
