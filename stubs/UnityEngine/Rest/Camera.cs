// Engine stand-in: Camera. Draws nothing; keeps its settings and does plain perspective/orthographic projection math from its transform.
using System.Collections.Generic;
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera current { get; private set; }
		public static Camera main
		{
			get { foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c; return null; }
		}
		public static Camera[] allCameras
		{
			get
			{
				var l = new List<Camera>();
				foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled) l.Add(c);
				l.Sort((a, b) => a.depth.CompareTo(b.depth));
				return l.ToArray();
			}
		}
		public static int allCamerasCount => allCameras.Length;
		public static int GetAllCameras(Camera[] cameras) { var a = allCameras; int n = System.Math.Min(a.Length, cameras.Length); System.Array.Copy(a, cameras, n); return n; }

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public bool useOcclusionCulling { get; set; } = true;
		public bool allowHDR { get; set; }
		public bool allowMSAA { get; set; } = true;
		public float[] layerCullDistances { get; set; } = new float[32];
		public bool layerCullSpherical { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public bool orthographicSizeSet => orthographic;
		/// <summary>
		/// Always zero; Unity reports the camera's speed from how its transform moved between
		/// frames.
		/// </summary>
		public Vector3 velocity => Vector3.zero;

		float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
		float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * TargetW, r.y * TargetH, r.width * TargetW, r.height * TargetH); }
			set { float w = TargetW, h = TargetH; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		public int scaledPixelWidth => pixelWidth;
		public int scaledPixelHeight => pixelHeight;
		float? _aspect;
		public float aspect { get => _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => _aspect = value; }
		public void ResetAspect() => _aspect = null;

		Matrix4x4? _proj, _view;
		public Matrix4x4 projectionMatrix
		{
			get => _proj ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane));
			set => _proj = value;
		}
		public void ResetProjectionMatrix() => _proj = null;
		public Matrix4x4 worldToCameraMatrix
		{
			get => _view ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			set => _view = value;
		}
		public void ResetWorldToCameraMatrix() => _view = null;
		public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;

		Vector2 Half(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		/// <summary>
		/// Works from fieldOfView or orthographicSize, aspect and the transform directly, so a
		/// projectionMatrix or worldToCameraMatrix assigned by hand changes nothing here or in the
		/// other point and ray conversions; Unity's conversions go through those matrices.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 h = Half(l.z);
			float sx = h.x, sy = h.y;
			if (Mathf.Abs(sx) < 1e-12f) sx = 1e-12f;
			if (Mathf.Abs(sy) < 1e-12f) sy = 1e-12f;
			return new Vector3(0.5f + l.x / (2f * sx), 0.5f + l.y / (2f * sy), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 h = Half(v.z);
			var l = new Vector3((v.x - 0.5f) * 2f * h.x, (v.y - 0.5f) * 2f * h.y, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (s.x - r.x) / r.width : 0f, r.height != 0f ? (s.y - r.y) / r.height : 0f, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 d = orthographic ? transform.forward : (o - transform.position).normalized;
			return new Ray(o, d);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));

		/// <summary>
		/// Draws nothing and leaves current as it was; Unity renders the camera into its target at
		/// this call, and RenderWithShader does the same with the given shader.
		/// </summary>
		public void Render() { var old = current; current = this; current = old; }
		public void RenderWithShader(Shader shader, string replacementTag) { }
		public void SetReplacementShader(Shader shader, string replacementTag) { }
		public void ResetReplacementShader() { }
		public void CopyFrom(Camera other)
		{
			if (other == null) return;
			fieldOfView = other.fieldOfView; orthographic = other.orthographic; orthographicSize = other.orthographicSize;
			nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask;
			clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; targetTexture = other.targetTexture; rect = other.rect;
			transform.position = other.transform.position; transform.rotation = other.transform.rotation;
		}
	}

	[System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
}
