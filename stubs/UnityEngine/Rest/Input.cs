// Engine stand-in: input. No hardware; the start and tests feed taps, mouse, keys and axes through the Set* members.
using System.Collections.Generic;
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
		public Vector3 rotationRate { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
		public Vector3 gravity { get; set; } = new Vector3(0f, -1f, 0f);
		public Vector3 userAcceleration { get; set; }
		public float updateInterval { get; set; }
	}

	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static readonly bool[] _held = new bool[3], _down = new bool[3], _up = new bool[3];
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static Vector3 acceleration { get; set; }
		public static string inputString { get; set; } = "";
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool mousePresent { get; set; }
		public static bool anyKey => _keys.Count > 0 || _held[0] || _held[1] || _held[2];
		public static bool anyKeyDown => _keysDown.Count > 0 || _down[0] || _down[1] || _down[2];
		public static bool touchSupported { get; set; } = true;
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static int touchCount => _touches.Length;
		public static Touch[] touches => (Touch[])_touches.Clone();
		/// <summary>
		/// An index outside the touches gives a default Touch here; Unity throws for it.
		/// </summary>
		public static Touch GetTouch(int index) => index >= 0 && index < _touches.Length ? _touches[index] : default;

		public static bool GetMouseButton(int button) => button >= 0 && button < 3 && (_held[button] || button == 0 && s_touchHeld);
		public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && (_down[button] || button == 0 && s_touchDown);
		public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && (_up[button] || button == 0 && s_touchUp);
		public static bool GetKey(KeyCode key) => _keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);
		/// <summary>
		/// Parses the name as a KeyCode member name, ignoring case, so "LeftShift" works and "left
		/// shift" gives false; Unity uses its own key names such as "left shift" and throws on
		/// unknown ones.
		/// </summary>
		public static bool GetKey(string name) => System.Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
		public static bool GetKeyDown(string name) => System.Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
		public static bool GetKeyUp(string name) => System.Enum.TryParse(name, true, out KeyCode k) && GetKeyUp(k);
		/// <summary>
		/// Always false here and in the two below; Unity reads the buttons defined in its input
		/// settings.
		/// </summary>
		public static bool GetButton(string name) => false;
		public static bool GetButtonDown(string name) => false;
		public static bool GetButtonUp(string name) => false;
		public static float GetAxis(string name) => name != null && _axes.TryGetValue(name, out var v) ? v : 0f;
		/// <summary>
		/// Returns the fed value unchanged, just as GetAxis does; in Unity GetAxis smooths the
		/// input and GetAxisRaw does not.
		/// </summary>
		public static float GetAxisRaw(string name) => GetAxis(name);
		public static void ResetInputAxes() => _axes.Clear();

		// Feed members (stand-in only): the state stays as set until set again.
		public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];
		public static void SetMouse(Vector3 position, bool held = false, bool down = false, bool up = false) { mousePosition = position; SetMouseButton(0, held, down, up); }
		public static void SetMouseButton(int button, bool held, bool down = false, bool up = false) { if (button < 0 || button > 2) return; _held[button] = held; _down[button] = down; _up[button] = up; }
		public static void SetKey(KeyCode key, bool held, bool down = false, bool up = false)
		{
			if (held) _keys.Add(key); else _keys.Remove(key);
			if (down) _keysDown.Add(key); else _keysDown.Remove(key);
			if (up) _keysUp.Add(key); else _keysUp.Remove(key);
		}
		public static void SetAxis(string name, float value) => _axes[name] = value;
		// Once a frame: while touches simulate the mouse, the first touch is mouse button 0 (down the frame a new touch
		// begins, up the frame it goes or a new one replaces it) and the mouse position follows it.
		static Touch[] s_seen;
		static bool s_touchHeld, s_touchDown, s_touchUp;
		internal static void NextFrame()
		{
			bool held = simulateMouseWithTouches && _touches.Length > 0 && _touches[0].phase != TouchPhase.Ended && _touches[0].phase != TouchPhase.Canceled;
			s_touchDown = held && _touches != s_seen && _touches[0].phase == TouchPhase.Began;
			s_touchUp = s_touchHeld && (!held || s_touchDown);
			s_touchHeld = held;
			s_seen = _touches;
			if (held) mousePosition = _touches[0].position;
		}
		// OnMouseDown: a press of mouse button 0 (a touch's too) goes to the collider the main camera sees there.
		internal static void SendMouseDown()
		{
			Camera cam = Camera.main;
			if (!GetMouseButtonDown(0) || cam == null) return;
			if (Physics.Raycast(cam.ScreenPointToRay(mousePosition), out RaycastHit hit, cam.farClipPlane, cam.cullingMask & ~4))
				Messages.Send(hit.collider.gameObject, "OnMouseDown", null, false);
		}
		public static void Clear()
		{
			_touches = new Touch[0]; s_seen = null; s_touchHeld = s_touchDown = s_touchUp = false;
			for (int i = 0; i < 3; i++) _held[i] = _down[i] = _up[i] = false;
			_keys.Clear(); _keysDown.Clear(); _keysUp.Clear(); _axes.Clear();
			mousePosition = default; mouseScrollDelta = default; acceleration = default; inputString = "";
		}
	}
}
