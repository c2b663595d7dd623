// Engine stand-in: renderers, materials, shaders, meshes and render settings. Nothing is drawn; values are kept and given back.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
	public enum SpriteDrawMode { Simple, Sliced, Tiled }
	public enum LineTextureMode { Stretch, Tile }
	public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }
	public enum SkinQuality { Auto, Bone1, Bone2, Bone4 = 4 }
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color ambientSkyColor { get => ambientLight; set => ambientLight = value; }
		public static float ambientIntensity { get; set; } = 1f;
		public static float reflectionIntensity { get; set; } = 1f;
		public static Material skybox { get; set; }
		public static float haloStrength { get; set; } = 0.5f;
		public static float flareStrength { get; set; } = 1f;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
		static readonly Dictionary<int, object> _globals = new Dictionary<int, object>();
		static readonly List<string> _names = new List<string>();
		internal static string NameOf(int id) => id > 0 && id <= _names.Count ? _names[id - 1] : "#" + id;
		public int maximumLOD { get; set; } = -1;
		public static int globalMaximumLOD { get; set; } = -1;
		public bool isSupported => true;
		public int renderQueue { get; set; } = 2000;
		/// <summary>
		/// Any non-null name gives a shader that is cached and reused for that name. Unity returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			if (!_byName.TryGetValue(name, out var s) || s == null) _byName[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name)
		{
			name ??= "";
			if (!_ids.TryGetValue(name, out int id)) { _names.Add(name); _ids[name] = id = _names.Count; }
			return id;
		}
		static T Get<T>(int id, T def) => _globals.TryGetValue(id, out var v) && v is T t ? t : def;
		public static void SetGlobalColor(string name, Color c) => _globals[PropertyToID(name)] = c;
		public static void SetGlobalColor(int id, Color c) => _globals[id] = c;
		public static void SetGlobalVector(string name, Vector4 v) => _globals[PropertyToID(name)] = v;
		public static void SetGlobalVector(int id, Vector4 v) => _globals[id] = v;
		public static void SetGlobalFloat(string name, float v) => _globals[PropertyToID(name)] = v;
		public static void SetGlobalFloat(int id, float v) => _globals[id] = v;
		public static void SetGlobalInt(string name, int v) => _globals[PropertyToID(name)] = (float)v;
		public static void SetGlobalTexture(string name, Texture t) => _globals[PropertyToID(name)] = t;
		public static void SetGlobalTexture(int id, Texture t) => _globals[id] = t;
		public static void SetGlobalMatrix(string name, Matrix4x4 m) => _globals[PropertyToID(name)] = m;
		public static Color GetGlobalColor(string name) => Get(PropertyToID(name), default(Color));
		public static Vector4 GetGlobalVector(string name) => Get(PropertyToID(name), default(Vector4));
		public static float GetGlobalFloat(string name) => Get(PropertyToID(name), 0f);
		public static int GetGlobalInt(string name) => (int)Get(PropertyToID(name), 0f);
		public static Texture GetGlobalTexture(string name) => Get<Texture>(PropertyToID(name), null);
		/// <summary>
		/// Global keywords are not stored in this stub, so IsKeywordEnabled is always false. Unity
		/// tracks them.
		/// </summary>
		public static void EnableKeyword(string k) { }
		public static void DisableKeyword(string k) { }
		public static bool IsKeywordEnabled(string k) => false;
		public static void WarmupAllShaders() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();
		readonly HashSet<string> _keywords = new HashSet<string>();
		Shader _shader;
		int? _queue;
		internal Material() { }
		public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); if (source != null) { _shader = source._shader; name = source.name; _queue = source._queue; } }
		public Material(string contents) { _shader = Shader.Find(contents ?? ""); }
		public Shader shader { get => _shader; set => _shader = value; }
		public int renderQueue { get => _queue ?? (_shader != null ? _shader.renderQueue : 2000); set => _queue = value < 0 ? (int?)null : value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public string[] shaderKeywords { get { var a = new string[_keywords.Count]; _keywords.CopyTo(a); return a; } set { _keywords.Clear(); if (value != null) foreach (var k in value) _keywords.Add(k); } }
		public int passCount => 1;
		static string N(int id) => Shader.NameOf(id);
		/// <summary>
		/// This stub answers from the properties already set on this material, plus _Color and
		/// _MainTex. Unity answers from the properties the shader declares.
		/// </summary>
		public bool HasProperty(string name) => name != null && (_colors.ContainsKey(name) || _floats.ContainsKey(name) || _vectors.ContainsKey(name) || _textures.ContainsKey(name) || name == "_Color" || name == "_MainTex");
		public bool HasProperty(int id) => HasProperty(N(id));
		public void SetColor(string name, Color c) { if (name != null) _colors[name] = c; }
		public void SetColor(int id, Color c) => SetColor(N(id), c);
		public Color GetColor(string name) => name != null && _colors.TryGetValue(name, out var c) ? c : Color.white;
		public Color GetColor(int id) => GetColor(N(id));
		public void SetFloat(string name, float v) { if (name != null) _floats[name] = v; }
		public void SetFloat(int id, float v) => SetFloat(N(id), v);
		public float GetFloat(string name) => name != null && _floats.TryGetValue(name, out var v) ? v : 0f;
		public float GetFloat(int id) => GetFloat(N(id));
		public void SetInt(string name, int v) => SetFloat(name, v);
		public void SetInt(int id, int v) => SetFloat(N(id), v);
		public int GetInt(string name) => (int)GetFloat(name);
		public int GetInt(int id) => (int)GetFloat(N(id));
		public void SetVector(string name, Vector4 v) { if (name != null) _vectors[name] = v; }
		public void SetVector(int id, Vector4 v) => SetVector(N(id), v);
		public Vector4 GetVector(string name) => name != null && _vectors.TryGetValue(name, out var v) ? v : default;
		public Vector4 GetVector(int id) => GetVector(N(id));
		public void SetTexture(string name, Texture t) { if (name != null) _textures[name] = t; }
		public void SetTexture(int id, Texture t) => SetTexture(N(id), t);
		public Texture GetTexture(string name) => name != null && _textures.TryGetValue(name, out var t) ? t : null;
		public Texture GetTexture(int id) => GetTexture(N(id));
		public void SetTextureOffset(string name, Vector2 v) { if (name != null) _offsets[name] = v; }
		public Vector2 GetTextureOffset(string name) => name != null && _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
		public void SetTextureScale(string name, Vector2 v) { if (name != null) _scales[name] = v; }
		public Vector2 GetTextureScale(string name) => name != null && _scales.TryGetValue(name, out var v) ? v : Vector2.one;
		/// <summary>
		/// This stub drops the matrix, which is not stored anywhere. Unity keeps it on the
		/// material.
		/// </summary>
		public void SetMatrix(string name, Matrix4x4 m) { }
		public void EnableKeyword(string k) => _keywords.Add(k);
		public void DisableKeyword(string k) => _keywords.Remove(k);
		public bool IsKeywordEnabled(string k) => _keywords.Contains(k);
		public bool SetPass(int pass) => true;
		public void CopyPropertiesFromMaterial(Material m)
		{
			if (m == null) return;
			foreach (var kv in m._colors) _colors[kv.Key] = kv.Value;
			foreach (var kv in m._floats) _floats[kv.Key] = kv.Value;
			foreach (var kv in m._vectors) _vectors[kv.Key] = kv.Value;
			foreach (var kv in m._textures) _textures[kv.Key] = kv.Value;
			foreach (var kv in m._offsets) _offsets[kv.Key] = kv.Value;
			foreach (var kv in m._scales) _scales[kv.Key] = kv.Value;
			foreach (var k in m._keywords) _keywords.Add(k);
		}
		public void Lerp(Material start, Material end, float t)
		{
			if (start == null || end == null) return;
			foreach (var kv in start._colors) _colors[kv.Key] = Color.Lerp(kv.Value, end.GetColor(kv.Key), t);
			foreach (var kv in start._floats) _floats[kv.Key] = Mathf.Lerp(kv.Value, end.GetFloat(kv.Key), t);
		}
	}

	public class Mesh : Object
	{
		Vector3[] _v = new Vector3[0], _n = new Vector3[0];
		Vector4[] _t = new Vector4[0];
		Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0], _uv3 = new Vector2[0];
		Color[] _c = new Color[0];
		List<int[]> _sub = new List<int[]> { new int[0] };
		static T[] Cp<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
		public Mesh() { name = ""; }
		public Vector3[] vertices { get => Cp(_v); set => _v = Cp(value); }
		public Vector3[] normals { get => Cp(_n); set => _n = Cp(value); }
		public Vector4[] tangents { get => Cp(_t); set => _t = Cp(value); }
		public Vector2[] uv { get => Cp(_uv); set => _uv = Cp(value); }
		public Vector2[] uv2 { get => Cp(_uv2); set => _uv2 = Cp(value); }
		public Vector2[] uv3 { get => Cp(_uv3); set => _uv3 = Cp(value); }
		public Color[] colors { get => Cp(_c); set => _c = Cp(value); }
		public Color32[] colors32
		{
			get { var r = new Color32[_c.Length]; for (int i = 0; i < r.Length; i++) r[i] = _c[i]; return r; }
			set { _c = new Color[value?.Length ?? 0]; for (int i = 0; i < _c.Length; i++) _c[i] = value[i]; }
		}
		public int[] triangles
		{
			get { var l = new List<int>(); foreach (var s in _sub) l.AddRange(s); return l.ToArray(); }
			// Bounds are not touched here and keep their old value until RecalculateBounds is
			// called. Unity recalculates bounds when triangles are assigned.
			set { _sub = new List<int[]> { Cp(value) }; }
		}
		public int vertexCount => _v.Length;
		public int subMeshCount { get => _sub.Count; set { while (_sub.Count < value) _sub.Add(new int[0]); while (_sub.Count > System.Math.Max(1, value)) _sub.RemoveAt(_sub.Count - 1); } }
		public Bounds bounds { get; set; }
		/// <summary>
		/// This stub is always true, even after UploadMeshData(true), which here does nothing. In
		/// Unity that call makes the mesh unreadable.
		/// </summary>
		public bool isReadable => true;
		public int[] GetTriangles(int submesh) => submesh >= 0 && submesh < _sub.Count ? Cp(_sub[submesh]) : new int[0];
		public int[] GetIndices(int submesh) => GetTriangles(submesh);
		public void SetTriangles(int[] triangles, int submesh) { if (submesh < 0) return; subMeshCount = System.Math.Max(subMeshCount, submesh + 1); _sub[submesh] = Cp(triangles); }
		public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles?.ToArray(), submesh);
		/// <summary>
		/// The topology argument is ignored in this stub, which stores the indices as triangles.
		/// Unity keeps the topology per submesh.
		/// </summary>
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) => SetTriangles(indices, submesh);
		public void SetVertices(List<Vector3> v) => vertices = v?.ToArray();
		public void SetNormals(List<Vector3> v) => normals = v?.ToArray();
		public void SetUVs(int channel, List<Vector2> v) { if (channel == 0) uv = v?.ToArray(); else if (channel == 1) uv2 = v?.ToArray(); else uv3 = v?.ToArray(); }
		public void SetColors(List<Color> c) => colors = c?.ToArray();
		public void SetColors(List<Color32> c) => colors32 = c?.ToArray();
		public void GetVertices(List<Vector3> l) { l.Clear(); l.AddRange(_v); }
		public void Clear() => Clear(true);
		public void Clear(bool keepVertexLayout) { _v = new Vector3[0]; _n = new Vector3[0]; _t = new Vector4[0]; _uv = new Vector2[0]; _uv2 = new Vector2[0]; _uv3 = new Vector2[0]; _c = new Color[0]; _sub = new List<int[]> { new int[0] }; bounds = default; }
		public void RecalculateBounds()
		{
			if (_v.Length == 0) { bounds = default; return; }
			var b = new Bounds(_v[0], Vector3.zero);
			foreach (var p in _v) b.Encapsulate(p);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[_v.Length];
			foreach (var s in _sub)
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					int a = s[i], b = s[i + 1], c = s[i + 2];
					if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
					var f = Vector3.Cross(_v[b] - _v[a], _v[c] - _v[a]);
					n[a] += f; n[b] += f; n[c] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_n = n;
		}
		/// <summary>
		/// This stub has an empty body, so tangents stay as last set. Unity computes them from the
		/// vertices, normals and UVs.
		/// </summary>
		public void RecalculateTangents() { }
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLongerReadable) { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		Mesh _shared;
		[System.NonSerialized] Mesh _instance;
		public Mesh sharedMesh { get => _shared; set { _shared = value; _instance = null; } }
		public Mesh mesh
		{
			get
			{
				if (_instance == null || _instance != _shared)
				{
					_instance = _shared != null ? Instantiate(_shared) : new Mesh();
					_instance.name = (_shared != null ? _shared.name : "") + " Instance";
					_shared = _instance;
				}
				return _instance;
			}
			set { _shared = value; _instance = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] _mats = new Material[0];
		[System.NonSerialized] bool _instanced;
		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool castShadows { get => shadowCastingMode != Rendering.ShadowCastingMode.Off; set => shadowCastingMode = value ? Rendering.ShadowCastingMode.On : Rendering.ShadowCastingMode.Off; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int lightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; }
		public bool useLightProbes { get; set; }
		public Transform probeAnchor { get; set; }
		/// <summary>
		/// This stub only checks that the renderer is enabled and its object is active. Unity's
		/// value means some camera currently sees the renderer.
		/// </summary>
		public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
		public bool isPartOfStaticBatch => false;
		public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
		public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;
		protected virtual Bounds LocalBounds()
		{
			var mf = GetComponent<MeshFilter>();
			var m = mf != null ? mf.sharedMesh : null;
			return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero);
		}
		public Bounds bounds { get { var b = LocalBounds(); return Collider.LocalBox(transform, b.center, b.size); } }

		public Material sharedMaterial { get => _mats.Length > 0 ? _mats[0] : null; set { if (_mats.Length == 0) _mats = new Material[1]; _mats[0] = value; _instanced = false; } }
		public Material[] sharedMaterials { get => (Material[])_mats.Clone(); set { _mats = value != null ? (Material[])value.Clone() : new Material[0]; _instanced = false; } }
		void Instance()
		{
			if (_instanced) return;
			_instanced = true;
			for (int i = 0; i < _mats.Length; i++)
				if (_mats[i] != null) { var n = new Material(_mats[i]); n.name = _mats[i].name + " (Instance)"; _mats[i] = n; }
		}
		public Material material
		{
			get { if (_mats.Length == 0) return null; Instance(); return _mats[0]; }
			set { if (_mats.Length == 0) _mats = new Material[1]; _mats[0] = value; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])_mats.Clone(); }
			set { _mats = value != null ? (Material[])value.Clone() : new Material[0]; _instanced = true; }
		}
		public void GetSharedMaterials(List<Material> l) { l.Clear(); l.AddRange(_mats); }
		public void GetMaterials(List<Material> l) { l.Clear(); l.AddRange(materials); }
	}

	public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
		public Bounds localBounds { get; set; }
		protected override Bounds LocalBounds() => sharedMesh != null ? sharedMesh.bounds : localBounds;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public SpriteDrawMode drawMode { get; set; }
		public Vector2 size { get; set; }
		protected override Bounds LocalBounds() => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public class LineRenderer : Renderer
	{
		Vector3[] _pos = new Vector3[0];
		public int positionCount { get => _pos.Length; set => System.Array.Resize(ref _pos, System.Math.Max(0, value)); }
		public int numPositions { get => positionCount; set => positionCount = value; }
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int numCapVertices { get; set; }
		public int numCornerVertices { get; set; }
		public LineTextureMode textureMode { get; set; }
		public void SetVertexCount(int count) => positionCount = count;
		public void SetPosition(int index, Vector3 p) { if (index >= 0 && index < _pos.Length) _pos[index] = p; }
		public Vector3 GetPosition(int index) => index >= 0 && index < _pos.Length ? _pos[index] : Vector3.zero;
		public void SetPositions(Vector3[] p) { if (p == null) return; for (int i = 0; i < p.Length && i < _pos.Length; i++) _pos[i] = p[i]; }
		public int GetPositions(Vector3[] p) { int n = System.Math.Min(p?.Length ?? 0, _pos.Length); if (n > 0) System.Array.Copy(_pos, p, n); return n; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		protected override Bounds LocalBounds()
		{
			if (_pos.Length == 0) return base.LocalBounds();
			Vector3 f(Vector3 p) => useWorldSpace ? transform.InverseTransformPoint(p) : p;
			var b = new Bounds(f(_pos[0]), Vector3.zero);
			foreach (var p in _pos) b.Encapsulate(f(p));
			return b;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float minVertexDistance { get; set; } = 0.1f;
		public bool autodestruct { get; set; }
		public bool emitting { get; set; } = true;
		/// <summary>
		/// This stub records no trail points, so positionCount is always 0 and Clear does nothing.
		/// Unity builds points as the object moves.
		/// </summary>
		public int positionCount => 0;
		public void Clear() { }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode { get; set; }
		public float lengthScale { get; set; } = 2f;
		public float velocityScale { get; set; }
		public float cameraVelocityScale { get; set; }
		public float maxParticleSize { get; set; } = 0.5f;
		public float minParticleSize { get; set; }
		public float sortingFudge { get; set; }
		public Mesh mesh { get; set; }
		public Material trailMaterial { get; set; }
	}
}
