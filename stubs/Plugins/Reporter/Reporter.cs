// Stand-in for the Reporter in-game log viewer: keeps the logs it receives and tells its receivers; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public class Log
	{
		public LogType logType;
		public string condition;
		public string stacktrace;
	}

	public string UserData = "";
	public readonly List<Log> logs = new List<Log>();

	void OnEnable() { Application.logMessageReceived += Capture; }
	void OnDisable() { Application.logMessageReceived -= Capture; }
	void Start() { gameObject.SendMessage("OnPreStart", SendMessageOptions.DontRequireReceiver); }

	void Capture(string condition, string stacktrace, LogType type)
	{
		Log log = new Log { logType = type, condition = condition, stacktrace = stacktrace };
		logs.Add(log);
		gameObject.SendMessage("OnLog", log, SendMessageOptions.DontRequireReceiver);
	}

	public void OnGUIDraw() { }
}
