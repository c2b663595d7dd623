/*
 * AJEvent and AJEventTimedEnd both end in Record, which builds the event name, appends the event
 * to events and logs it. Init stores the start time that the first timed end of each def measures
 * from.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the game's analytics events (AJEvent) and timed events (AJEventTimedEnd); created by Core.
/// </summary>
public class AnalyticsManager : SingletonManagerBase<AnalyticsManager>
{
	public struct AnalyticsEvent
	{
		public string defID;
		public string name;
		public string param1;
		public string param2;
		public int value;
		public float seconds;
	}

	/// <summary>
	/// Every recorded event is kept here in call order, and untimed events carry seconds -1.
	/// </summary>
	public List<AnalyticsEvent> events = new List<AnalyticsEvent>();
	Dictionary<string, float> _timedStarts = new Dictionary<string, float>();
	float _startTime;

	public override System.Collections.IEnumerator Init()
	{
		// Uses real time, so pausing or time scaling does not shorten timed events.
		_startTime = Time.realtimeSinceStartup;
		yield break;
	}

	public void AJEvent(AnalyticsDef inDef, string inParam1 = "", string inParam2 = "", int inValue = 0)
	{
		Record(inDef, inParam1, inParam2, inValue, -1f);
	}

	/// <summary>
	/// Ends a timed event: the time counts from the last end of the same def, or from Init.
	/// </summary>
	public void AJEventTimedEnd(AnalyticsDef inDef, string inParam1 = "", string inParam2 = "", int inValue = 0)
	{
		// A null def goes straight to Record, which logs the error, before defID is ever read.
		if (inDef == null) { Record(null, inParam1, inParam2, inValue, 0f); return; }
		float now = Time.realtimeSinceStartup;
		float start;
		// For example, Init at 2.0 s and a first end at 10.5 s give 8.5 s. A second end of the
		// same def at 12.0 s then gives 1.5 s.
		if (!_timedStarts.TryGetValue(inDef.defID, out start)) start = _startTime;
		_timedStarts[inDef.defID] = now;
		Record(inDef, inParam1, inParam2, inValue, now - start);
	}

	void Record(AnalyticsDef inDef, string inParam1, string inParam2, int inValue, float inSeconds)
	{
		if (inDef == null)
		{
			LogError("AJEvent with a missing AnalyticsDef");
			return;
		}
		string name = inDef.AnalyticsURI;
		// For example, with AnalyticsURIArgument set and inParam1 "x", "/x" is appended to the
		// name. An empty inParam1 leaves the name unchanged.
		if (inDef.AnalyticsURIArgument && !string.IsNullOrEmpty(inParam1)) name += "/" + inParam1;
		AnalyticsEvent e = new AnalyticsEvent { defID = inDef.defID, name = name, param1 = inParam1, param2 = inParam2, value = inValue, seconds = inSeconds };
		events.Add(e);
		// A negative seconds value marks an untimed event and leaves the time out of the log line.
		Log("AJEvent " + name + " (" + inParam1 + ", " + inParam2 + ", " + inValue + (inSeconds >= 0 ? ", " + inSeconds.ToString("f2") + "s" : "") + ")");
	}
}
