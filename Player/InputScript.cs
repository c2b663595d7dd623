using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A player's input, one action a line: "wait <frames>", "until <object path> [max frames]",
// "tap <object path>", "tapworld <x> <y> <z>" (a finger tapping that world point as the main camera sees it, over no widget),
// "dragworld <x1> <y1> <z1> <x2> <y2> <z2>" (a finger pressed on the first world point, held a frame, moved to the second for 4 frames, lifted),
// "type <text>" (into the selected input; "\n" submits), "#" comments.
// An object path is "Root/Child/..." from a scene root, or a single name found anywhere.
public class InputScript
{
	readonly Queue<string> _lines;
	int _wait;
	public bool failed;

	public InputScript(IEnumerable<string> lines) { _lines = new Queue<string>(lines); }

	public static InputScript Load(string path) { return new InputScript(File.ReadAllLines(path)); }

	/// <summary>Runs the actions due before the next frame; true when the script has ended.</summary>
	public bool Step()
	{
		while (true)
		{
			if (_wait > 0) { _wait--; return false; }
			if (_lines.Count == 0) return true;
			string line = _lines.Peek().Trim();
			string verb = line.Split(' ')[0];
			string arg = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
			switch (verb)
			{
				case "": case "#": break;
				case "wait": _wait = int.Parse(arg); break;
				case "until":
					string[] parts = arg.Split(' ');
					if (Find(parts[0]) == null)
					{
						int max = parts.Length > 1 ? int.Parse(parts[1]) : 600;
						if (++_untilFrames <= max) return false;
						Debug.LogError("Input: gave up waiting for " + parts[0]);
						failed = true;
						return true;
					}
					_untilFrames = 0;
					break;
				case "tap":
					GameObject go = Find(arg);
					if (go == null) { Debug.LogError("Input: nothing to tap at " + arg); failed = true; return true; }
					Debug.Log("Input: tap " + arg);
					UICamera.Tap(go);
					break;
				case "tapworld":
					if (_finger == null)
					{
						float[] v = Array.ConvertAll(arg.Split(' '), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
						Camera cam = Camera.main;
						if (cam == null || UICamera.fallThrough == null) { Debug.LogError("Input: no main camera or fall-through for " + line); failed = true; return true; }
						_finger = cam.WorldToScreenPoint(new Vector3(v[0], v[1], v[2]));
						Debug.Log("Input: tapworld " + arg);
						UICamera.Press(UICamera.fallThrough, _finger.Value);
						Input.SetTouches(new Touch { position = _finger.Value, phase = TouchPhase.Began });
						return false;
					}
					UICamera.Release();
					Input.SetTouches();
					_finger = null;
					break;
				case "dragworld":
					if (_dragFrames == 0)
					{
						float[] d = Array.ConvertAll(arg.Split(' '), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
						Camera dcam = Camera.main;
						if (dcam == null || UICamera.fallThrough == null) { Debug.LogError("Input: no main camera or fall-through for " + line); failed = true; return true; }
						_finger = dcam.WorldToScreenPoint(new Vector3(d[0], d[1], d[2]));
						_dragTo = dcam.WorldToScreenPoint(new Vector3(d[3], d[4], d[5]));
						Debug.Log("Input: dragworld " + arg);
						UICamera.Press(UICamera.fallThrough, _finger.Value);
						Input.SetTouches(new Touch { position = _finger.Value, phase = TouchPhase.Began });
						_dragFrames = 1;
						return false;
					}
					if (_dragFrames++ <= 5)
					{
						Vector2 at = _dragFrames == 2 ? _finger.Value : _dragTo;	// held in place for a frame, then moved
						UICamera.Drag(at);
						Input.SetTouches(new Touch { position = at, deltaPosition = at - _finger.Value, phase = TouchPhase.Moved });
						return false;
					}
					UICamera.Release();
					Input.SetTouches();
					_finger = null;
					_dragFrames = 0;
					break;
				case "type":
					UIInput input = UICamera.selectedObject != null ? UICamera.selectedObject.GetComponent<UIInput>() : null;
					if (input == null) { Debug.LogError("Input: no input selected for typing"); failed = true; return true; }
					input.Insert(arg.Replace("\\n", "\n"));
					break;
				default:
					if (!verb.StartsWith("#")) { Debug.LogError("Input: unknown action " + line); failed = true; return true; }
					break;
			}
			_lines.Dequeue();
		}
	}

	int _untilFrames;
	Vector2? _finger;
	Vector2 _dragTo;
	int _dragFrames;

	/// <summary>An active object by path from a scene root, or by name.</summary>
	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy ? go : null;
	}
}
