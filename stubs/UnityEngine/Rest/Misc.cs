// Engine stand-in: legacy networking (no peers), Android bridge (answers default), immediate-mode GUI and gizmos (draw nothing), asset cache.
using System.Collections.Generic;
namespace UnityEngine
{
	public class HostData
	{
		public string gameName, gameType, comment, guid;
		public string[] ip = new string[0];
		public int port, connectedPlayers, playerLimit;
		public bool useNat, passwordProtected;
	}

	public static class Network
	{
		public static bool isServer { get; private set; }
		public static bool isClient => false;
		/// <summary>
		/// InitializeServer only sets isServer, and both Connect overloads return ConnectionFailed
		/// without trying, so no peer ever joins, unlike Unity's legacy networking.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) { isServer = true; return NetworkConnectionError.NoError; }
		public static bool HavePublicAddress() => false;
		public static NetworkConnectionError Connect(HostData hostData) => NetworkConnectionError.ConnectionFailed;
		public static NetworkConnectionError Connect(string ip, int remotePort) => NetworkConnectionError.ConnectionFailed;
		public static void Disconnect() { isServer = false; }
	}

	public static class MasterServer
	{
		public static string ipAddress { get; set; }
		public static int port { get; set; }
		public static void RequestHostList(string gameTypeName) { }
		/// <summary>
		/// PollHostList is always empty because registering and requesting hosts do nothing here.
		/// </summary>
		public static HostData[] PollHostList() => new HostData[0];
		public static void ClearHostList() { }
		public static void RegisterHost(string gameTypeName, string gameName) { }
		public static void RegisterHost(string gameTypeName, string gameName, string comment) { }
		public static void UnregisterHost() { }
	}

	public class AndroidJavaObject : System.IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { }
		/// <summary>
		/// No Java object stands behind this stub: Call, Get and their static forms return the
		/// default of T and the setters do nothing, whereas Unity forwards them to Java.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) => default;
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => default;
		public T Get<T>(string fieldName) => default;
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) => default;
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public static class Caching
	{
		public static bool ready => true;
		public static bool enabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static bool CleanCache() => true;
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal => left + right;
		public int vertical => top + bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public Vector2 delta { get; set; }
		public int button { get; set; }
		public EventModifiers modifiers { get; set; }
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
		public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag;
		public bool shift => (modifiers & EventModifiers.Shift) != 0;
		public bool control => (modifiers & EventModifiers.Control) != 0;
		public bool alt => (modifiers & EventModifiers.Alt) != 0;
		public void Use() => type = EventType.Used;
		public override string ToString() => "Event:" + type + " " + keyCode;
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUILayout
	{
		static readonly GUILayoutOption _opt = new GUILayoutOption();
		/// <summary>
		/// Every option is one shared instance, so the sizes and expand flags passed in are
		/// ignored.
		/// </summary>
		public static GUILayoutOption Width(float width) => _opt;
		public static GUILayoutOption Height(float height) => _opt;
		public static GUILayoutOption MinWidth(float w) => _opt;
		public static GUILayoutOption MaxWidth(float w) => _opt;
		public static GUILayoutOption MinHeight(float h) => _opt;
		public static GUILayoutOption MaxHeight(float h) => _opt;
		public static GUILayoutOption ExpandWidth(bool expand) => _opt;
		public static GUILayoutOption ExpandHeight(bool expand) => _opt;
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		/// <summary>
		/// Nothing is drawn or clicked: Button always returns false and the input controls hand
		/// back their argument unchanged, where Unity returns true on a click or the edited value.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) => false;
		public static bool Button(Texture image, params GUILayoutOption[] options) => false;
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
		public static string TextField(string text, params GUILayoutOption[] options) => text;
		public static string TextArea(string text, params GUILayoutOption[] options) => text;
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}

	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera) => camera == null ? new Plane[6] : CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 m)
		{
			var p = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				int row = i / 2; float s = (i % 2 == 0) ? 1f : -1f;
				var n = new Vector3(m.m30 + s * Row(m, row, 0), m.m31 + s * Row(m, row, 1), m.m32 + s * Row(m, row, 2));
				float d = m.m33 + s * Row(m, row, 3);
				float len = n.magnitude;
				if (len > 0f) { n /= len; d /= len; }
				p[i] = new Plane { normal = n, distance = d };
			}
			return p;
		}
		static float Row(Matrix4x4 m, int row, int col) => m[row, col];
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			if (planes == null) return false;
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (var pl in planes)
			{
				Vector3 n = pl.normal;
				float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (Vector3.Dot(n, c) + pl.distance + r < 0f) return false;
			}
			return true;
		}
	}
}
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement { string id { get; set; } double percentCompleted { get; set; } bool completed { get; } }
}
