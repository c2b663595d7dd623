/*
 * Runs a START, LOOP, END, STOPPED sequence of interactive objects once enough avatars are doing a
 * social action. Other code reports that count through SetCountDoingAction: reaching socialCount
 * starts the START objects and queues LOOP, and dropping below it queues END. MStart sorts the
 * inspector lists into a dictionary keyed by state, and each state activates either all of its
 * objects or one random one. Every activated object gets a countdown in Time. MUpdate decrements
 * these countdowns and moves to nextEventState once all have expired, and LOOP keeps replaying
 * itself until END is queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InteractiveSocialTrigger : ManagedBehaviour
{
	#region SocialStructs
	public enum EventSelectionType
	{
		ALL,
		RANDOM,
	}
	
	/// This enum keys the events in the dictionary!
	public enum EventState
	{
		START,
		LOOP,
		END,
		STOPPED,
	}

	[System.Serializable]
	public class Socials
	{
		[RootSelector("Social ID", "AvatarActionChartData", false)]
		public string socialID = "Dance";
	}
	#endregion
	
	#region Public Vars
	/// <summary>
	/// Number of avatars that must be doing the action before the sequence starts.
	/// </summary>
	public int socialCount = 1;
	public List<InteractiveSocialObject> startObjects = new List<InteractiveSocialObject>();
	public List<InteractiveSocialObject> loopObjects = new List<InteractiveSocialObject>();
	public List<InteractiveSocialObject> endObjects = new List<InteractiveSocialObject>();

	[HideInInspector]
	public EventState currentEventState = EventState.STOPPED;
	
	[HideInInspector]
	public EventState nextEventState;
	
	[HideInInspector]
	public float timer;
	#endregion

	#region private vars
	private int countDoingAction;
	private int lastCountDoingAction;
	#endregion
	
	#region public functions
	public Socials[] socialActions;
	public EventSelectionType startSelectionType;
	public EventSelectionType loopSelectionType;
	public EventSelectionType endSelectionType;

	Dictionary<EventState, List<InteractiveSocialObject>> _eventStateDict;
	Dictionary<EventState, EventSelectionType> _eventSelectionDict;

	
	public int GetCountDoingAction()
	{
		return countDoingAction;
	}
	
	public void SetCountDoingAction(int count)
	{
		lastCountDoingAction = countDoingAction;
		countDoingAction = count;
		if (currentEventState==EventState.STOPPED)
		{
			// Starts only when the count crosses the threshold from below, e.g. with socialCount 2
			// a change from 1 to 2; going from 3 to 4 while stopped is left to MUpdate.
			if ((lastCountDoingAction<socialCount) && (countDoingAction>=socialCount))
			{
				nextEventState = EventState.START;
				ChangeEventState();
				nextEventState = EventState.LOOP;				
			}
		}
		else if (count < socialCount)
		{
			nextEventState = EventState.END;
		}
	}
	#endregion
	
	#region protected functions
	public override void MStart()
	{
		base.MStart ();
		
		_eventSelectionDict = new Dictionary<EventState, EventSelectionType>();
		_eventSelectionDict.Add (EventState.START, startSelectionType);
		_eventSelectionDict.Add (EventState.LOOP, loopSelectionType);
		_eventSelectionDict.Add (EventState.END, endSelectionType);
		// STOPPED has no objects, so its ALL selection activates nothing.
		_eventSelectionDict.Add (EventState.STOPPED, EventSelectionType.ALL);
		
		_eventStateDict = new Dictionary<EventState, List<InteractiveSocialObject>>();
		_eventStateDict.Add(EventState.START, new List<InteractiveSocialObject>());
		_eventStateDict.Add(EventState.LOOP, new List<InteractiveSocialObject>());
		_eventStateDict.Add(EventState.END, new List<InteractiveSocialObject>());
		_eventStateDict.Add(EventState.STOPPED, new List<InteractiveSocialObject>());

		foreach (InteractiveSocialObject iso in startObjects)
		{
			_eventStateDict[EventState.START].Add(iso);	
		}
		
		foreach (InteractiveSocialObject iso in loopObjects)
		{
			_eventStateDict[EventState.LOOP].Add(iso);	
		}
		
		foreach (InteractiveSocialObject iso in endObjects)
		{
			_eventStateDict[EventState.END].Add(iso);	
		}
	}
	
	void ChangeEventState()
	{
		// Deactivate current Event State objects...
		if (currentEventState != nextEventState)
		{
			foreach (InteractiveSocialObject iso in _eventStateDict[currentEventState])
			{
				iso.Deactivate();
			}
		}

		currentEventState = nextEventState;

		// RANDOM picks one object; an empty list activates nothing.
		if (_eventSelectionDict[currentEventState] == EventSelectionType.ALL)
		{
			// or Activate every objects...
			foreach (InteractiveSocialObject iso in _eventStateDict[currentEventState])
			{
				ChangeInteractiveSocialObject(iso);
			}
		}
		else if (_eventStateDict[currentEventState].Count > 0)
		{
			// or Randomly choose which interactive to activate...
			System.Random rand = new System.Random();
			int randIndex = rand.Next(0, _eventStateDict[currentEventState].Count);
			InteractiveSocialObject randomISO = _eventStateDict[currentEventState][randIndex];
			
			foreach (InteractiveSocialObject iso in _eventStateDict[currentEventState])
			{
				if (iso == randomISO) continue;
				
				iso.Deactivate();
				// A negative time makes the unchosen objects count as finished in MUpdate.
				iso.Time = -1;
			}
			ChangeInteractiveSocialObject(randomISO);
		}
	}

	void ChangeInteractiveSocialObject(InteractiveSocialObject iso)
	{
		iso.Activate();
		// An object that did not become active gets time 0, so it counts as already finished.
		if (!iso.gameObject.activeInHierarchy)
		{
			if (currentEventState == EventState.END) nextEventState = EventState.STOPPED;
			iso.Time = 0;
			return;
		}

		float animationTime = 0f;
		GameObject go = iso.gameObject;

		Animation anim = go.GetComponent<Animation>();
		if (anim != null)
		{
			animationTime = anim.clip.length;
			anim[anim.clip.name].time = 0f;
			anim.Play();
		}

		ParticleSystem ps = go.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			// The countdown is the longer of the clip length and the particle duration, e.g. a 1.5
			// s clip and a 2 s system give 2 s.
			if (ps.duration > animationTime)
			{
				animationTime = ps.duration;
			}
			if (ps.loop == false)
			{
				ps.Play();
			}
		}

		// Only go once through END states.
		if (currentEventState == EventState.END)
		{
			nextEventState = EventState.STOPPED; 
		}

		// For Animators
		Animator animator = go.GetComponent<Animator>();
		// With an Animator the countdown is left unchanged, as it also is when no duration was
		// found.
		if (animator) return;

		if (animationTime > 0)
		{
			iso.Time = animationTime;
		}
	}
	#endregion
	
	#region public functions
	public override void MUpdate()
	{
		base.MUpdate ();
		
		if (currentEventState==EventState.STOPPED && countDoingAction>=socialCount)
		{
			nextEventState = EventState.START;
			ChangeEventState();
			nextEventState = EventState.LOOP;		
		}
		
		// The STOPPED list is always empty, so while stopped this branch runs every frame. An
		// empty START skips straight to LOOP, and an empty LOOP or END falls back to STOPPED.
		if (_eventStateDict[currentEventState].Count <= 0)
		{
			if (currentEventState == EventState.START)
			{
				nextEventState = EventState.LOOP;
				ChangeEventState();
			}
			else
			{
				currentEventState = EventState.STOPPED;
				nextEventState = EventState.START;
			}
			return;
		}

		bool allFinished = true;
		foreach (InteractiveSocialObject iso in _eventStateDict[currentEventState])
		{
			iso.Time -= Time.deltaTime;
			if (iso.Time > 0)
			{
				allFinished = false;
			}
		}
		// Advances to nextEventState: LOOP repeats until SetCountDoingAction queues END, and END
		// leads to STOPPED.
		if (allFinished) ChangeEventState();
	}
	#endregion
}
