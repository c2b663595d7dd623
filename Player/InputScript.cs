using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// A player's input, one action a line: "wait <frames>", "until <object path> [max frames]" (a button, till it is enabled too; anything till its scale is not zero),
// "tap <object path>", "tapworld <x> <y> <z>" (a finger tapping that world point as the main camera sees it, over no widget),
// "dragworld <x1> <y1> <z1> <x2> <y2> <z2> [...]" (a finger pressed on the first world point, held a frame, moved through the others one a frame,
// held 3 frames more on the last, lifted), "press <object path>" (a finger put on that widget and kept there while frames pass),
// "move <dx> <dy>" (the held finger moved that many screen pixels in one frame), "release" (the finger lifted),
// "axis <name> <value>" (an input axis such as Horizontal or Vertical held at that value until set again),
// "seed <n>" (the engine's Random fixed from here on, as a test fixes it: what is dealt after it comes the same each run),
// "label <object path>" (logs the texts of the labels at and below that object, the empty ones left out),
// "type <text>" (into the selected input; "\n" submits), "text <object path>" (logs that label's text; "-1", a missing text, fails), "#" comments.
// An object path is "Root/Child/..." from a scene root, or a single name found anywhere; "...Name[i]" is the i-th (from 0) active
// object of that name among its siblings; a path with spaces may stand in double quotes (so "until" can tell it from its frames).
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
					int cut = arg.StartsWith("\"") ? arg.IndexOf('"', 1) + 1 : arg.IndexOf(' ') < 0 ? arg.Length : arg.IndexOf(' ');
					string upath = arg.Substring(0, cut), umax = arg.Substring(cut).Trim();
					GameObject ugo = Find(upath);
					if (ugo == null || ugo.GetComponent<UIButton>() is UIButton ubtn && !ubtn.isEnabled || ugo.transform.lossyScale.x == 0f || ugo.transform.lossyScale.y == 0f)	// shown, not scaled to nothing, and a button takes a tap
					{
						int max = umax.Length > 0 ? int.Parse(umax) : 600;
						if (++_untilFrames <= max) return false;
						Debug.LogError("Input: gave up waiting for " + upath);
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
					if (!_tapping)
					{
						float[] v = Array.ConvertAll(arg.Split(' '), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
						Camera cam = Camera.main;
						if (cam == null || UICamera.fallThrough == null) { Debug.LogError("Input: no main camera or fall-through for " + line); failed = true; return true; }
						Debug.Log("Input: tapworld " + arg);
						Put(UICamera.fallThrough, cam.WorldToScreenPoint(new Vector3(v[0], v[1], v[2])));
						_tapping = true;
						return false;
					}
					Lift();
					_tapping = false;
					break;
				case "dragworld":
					if (_drag == null)
					{
						float[] d = Array.ConvertAll(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
						Camera dcam = Camera.main;
						if (dcam == null || UICamera.fallThrough == null) { Debug.LogError("Input: no main camera or fall-through for " + line); failed = true; return true; }
						_drag = new List<Vector2>();
						for (int i = 0; i + 2 < d.Length; i += 3) _drag.Add(dcam.WorldToScreenPoint(new Vector3(d[i], d[i + 1], d[i + 2])));
						Debug.Log("Input: dragworld " + arg);
						Put(UICamera.fallThrough, _drag[0]);
						_dragFrames = 1;
						return false;
					}
					if (_dragFrames < _drag.Count + 4)
					{
						MoveTo(_drag[Math.Min(_dragFrames++ - 1, _drag.Count - 1)]);	// held in place for a frame, then moved
						return false;
					}
					Lift();
					_drag = null;
					break;
				case "press":
					GameObject pgo = Find(arg);
					if (pgo == null) { Debug.LogError("Input: nothing to press at " + arg); failed = true; return true; }
					UICamera pcam = UICamera.FindCameraForLayer(pgo.layer) ?? (UICamera.list.Count > 0 ? UICamera.list[0] : null);
					Debug.Log("Input: press " + arg);
					Put(pgo, pcam != null ? (Vector2)pcam.cachedCamera.WorldToScreenPoint(pgo.transform.position) : UICamera.lastTouchPosition);
					_lines.Dequeue();
					return false;
				case "move":
					if (_finger == null) { Debug.LogError("Input: no finger held to move"); failed = true; return true; }
					float[] m = Array.ConvertAll(arg.Split(' '), x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
					MoveTo(_finger.Value + new Vector2(m[0], m[1]));
					_lines.Dequeue();
					return false;
				case "release":
					Debug.Log("Input: release");
					Lift();
					break;
				case "axis":
					string[] ax = arg.Split(' ');
					Input.SetAxis(ax[0], float.Parse(ax[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "seed":
					UnityEngine.Random.InitState(int.Parse(arg));
					break;
				case "label":
					GameObject lgo = Find(arg);
					if (lgo == null) { Debug.LogError("Input: no labels at " + arg); failed = true; return true; }
					Debug.Log("Input: label " + arg + ": " + string.Join(" | ", Array.FindAll(Array.ConvertAll(lgo.GetComponentsInChildren<UILabel>(), l => l.text), t => !string.IsNullOrEmpty(t))));
					break;
				case "type":
					UIInput input = UICamera.selectedObject != null ? UICamera.selectedObject.GetComponent<UIInput>() : null;
					if (input == null) { Debug.LogError("Input: no input selected for typing"); failed = true; return true; }
					input.Insert(arg.Replace("\\n", "\n"));
					break;
				case "text":
					GameObject tgo = Find(arg);
					UILabel label = tgo != null ? tgo.GetComponent<UILabel>() : null;
					if (label == null || label.text == "-1") { Debug.LogError("Input: no text at " + arg + (label != null ? ": -1" : "")); failed = true; return true; }
					Debug.Log("Input: text " + arg + " = " + label.text);
					break;
				default:
					if (!verb.StartsWith("#")) { Debug.LogError("Input: unknown action " + line); failed = true; return true; }
					break;
			}
			_lines.Dequeue();
		}
	}

	int _untilFrames;
	bool _tapping;
	Vector2? _finger;
	List<Vector2> _drag;
	int _dragFrames;

	// One finger, as a phone's first touch: pressed through UICamera and seen by the engine's input (mouse button 0 simulated).
	void Put(GameObject go, Vector2 pos)
	{
		_finger = pos;
		UICamera.Press(go, pos);
		Input.SetTouches(new Touch { position = pos, phase = TouchPhase.Began });
	}
	void MoveTo(Vector2 pos)
	{
		UICamera.Drag(pos);
		Input.SetTouches(new Touch { position = pos, deltaPosition = pos - _finger.Value, phase = TouchPhase.Moved });
		_finger = pos;
	}
	void Lift()
	{
		UICamera.Release();
		Input.SetTouches();
		_finger = null;
	}

	/// <summary>An active object by path from a scene root, or by name; "Name[i]" at the end picks among same-named siblings.</summary>
	public static GameObject Find(string path)
	{
		path = path.Trim('"');
		int at = path.EndsWith("]") ? path.LastIndexOf('[') : -1, slash = path.LastIndexOf('/');
		if (at < 0 || slash < 0 || at < slash)
		{
			GameObject go = GameObject.Find(path);
			return go != null && go.activeInHierarchy ? go : null;
		}
		GameObject parent = Find(path.Substring(0, slash));
		string name = path.Substring(slash + 1, at - slash - 1);
		int index = int.Parse(path.Substring(at + 1, path.Length - at - 2));
		if (parent != null)
			foreach (Transform child in parent.transform)
				if (child.name == name && child.gameObject.activeInHierarchy && index-- == 0) return child.gameObject;
		return null;
	}
}
