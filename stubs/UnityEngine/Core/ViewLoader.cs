// Engine stand-in: builds prefabs (and level scenes) from the plain JSON view descriptions under Data/Views/ (format: Data/Views/README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
namespace UnityEngine
{
	public static class ViewLoader
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		public static string root;
		static string s_indexed;
		static Dictionary<string, string> s_files;
		static Dictionary<string, Type> s_types;

		public static string Root
		{
			get
			{
				if (!string.IsNullOrEmpty(root)) return root;
				var url = Environment.GetEnvironmentVariable("CONTENT_BASE_URL");
				if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{ var p = Path.Combine(new Uri(url).LocalPath, "Views"); if (Directory.Exists(p)) return p; }
				return Path.Combine(Application.dataPath, "Views");
			}
		}
		static string FindFile(string path)
		{
			var r = Root;
			if (s_indexed != r)
			{
				s_indexed = r; s_files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (Directory.Exists(r))
					foreach (var f in Directory.GetFiles(r, "*", SearchOption.AllDirectories))
						if (!f.EndsWith(".md")) s_files[EngineLoop.Norm(Path.GetRelativePath(r, f))] = f;
			}
			return s_files.TryGetValue(EngineLoop.Norm(path), out var file) ? file : null;
		}
		public static bool Has(string path) => FindFile(path) != null;

		// EngineLoop.assetLoader: the view at path (built once, kept as a resource), a TextAsset for other files, null if none.
		public static Object Load(string path, Type type)
		{
			var file = FindFile(path);
			if (file == null) return null;
			Object o;
			if (!file.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) o = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			else
			{
				using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
				var e = doc.RootElement;
				if (e.ValueKind == JsonValueKind.Array) e = e[0];
				bool old = EngineLoop.assetMode; EngineLoop.assetMode = true;
				try { o = Build(e, Path.GetFileNameWithoutExtension(file)); }
				finally { EngineLoop.assetMode = old; }
			}
			EngineLoop.RegisterResource(path, o);
			return o;
		}

		// A level scene from a view: every root in the file (one object or an array) is instantiated into the scene.
		public static Action Scene(string path) => () =>
		{
			var file = FindFile(path);
			if (file == null) { Debug.LogError("No view for scene " + path); return; }
			using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
			var roots = new List<JsonElement>();
			if (doc.RootElement.ValueKind == JsonValueKind.Array) foreach (var e in doc.RootElement.EnumerateArray()) roots.Add(e); else roots.Add(doc.RootElement);
			foreach (var e in roots)
			{
				GameObject asset;
				bool old = EngineLoop.assetMode; EngineLoop.assetMode = true;
				try { asset = (GameObject)Build(e, Path.GetFileNameWithoutExtension(file)); }
				finally { EngineLoop.assetMode = old; }
				var go = (GameObject)Object.Instantiate(asset);
				go.name = asset.name;
				Object.DestroyImmediate(asset);
			}
		};

		static Object Build(JsonElement e, string defName)
		{
			var pending = new List<(object target, JsonElement fields, GameObject root)>();
			if (!e.TryGetProperty("components", out _) && e.TryGetProperty("type", out var st))
			{
				var so = Plain(FindType(st.GetString()));
				so.name = defName; SetFields(so, e, null);
				return so;
			}
			var go = Node(e, null, defName, pending, null);
			foreach (var (t, f, r) in pending) SetFields(t, f, r);
			return go;
		}
		static GameObject Node(JsonElement e, Transform parent, string defName, List<(object, JsonElement, GameObject)> pending, GameObject root)
		{
			if (Str(e, "view") is string v)
			{
				var file = FindFile(v);
				if (file == null) { Debug.LogError("View " + defName + ": no view " + v); return null; }
				var sub = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;
				var vg = Node(sub, parent, Str(e, "name") ?? Path.GetFileNameWithoutExtension(file), pending, null);
				if (Str(e, "name") is string vn) vg.name = vn;
				if (e.TryGetProperty("active", out var va)) vg.m_activeSelf = va.GetBoolean();
				return vg;
			}
			var go = new GameObject(Str(e, "name") ?? defName);
			root ??= go;
			if (parent != null) go.transform.SetParent(parent, false);
			if (e.TryGetProperty("active", out var a)) go.m_activeSelf = a.GetBoolean();
			if (e.TryGetProperty("layer", out var l)) go.layer = l.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(l.GetString()) : l.GetInt32();
			if (Str(e, "tag") is string tag) go.tag = tag;
			if (e.TryGetProperty("pos", out var p)) go.transform.localPosition = (Vector3)Value(p, typeof(Vector3), go);
			if (e.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Value(s, typeof(Vector3), go);
			if (e.TryGetProperty("components", out var cs))
				foreach (var c in cs.EnumerateArray())
				{
					string tn = Str(c, "component") ?? Str(c, "type");
					var type = FindType(tn);
					if (type == null) { Debug.LogError("View " + defName + ": no component type " + tn); continue; }
					var comp = go.AddComponent(type);
					if (comp != null) pending.Add((comp, c, root));
				}
			if (e.TryGetProperty("children", out var ch)) foreach (var c in ch.EnumerateArray()) Node(c, go.transform, null, pending, root);
			return go;
		}
		static Object Plain(Type t) => typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
		static string Str(JsonElement e, string n) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(n, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

		static Type FindType(string name)
		{
			if (name == null) return null;
			if (s_types == null)
			{
				s_types = new Dictionary<string, Type>();
				var asms = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
				int Rank(Assembly x) { var n = x.GetName().Name; return n == "Assembly-CSharp" ? 0 : n == "Assembly-CSharp-firstpass" ? 1 : n == "UnityEngine" ? 2 : 3; }
				asms.Sort((x, y) => Rank(x).CompareTo(Rank(y)));
				foreach (var asm in asms)
				{
					if (Rank(asm) == 3) continue;
					Type[] ts; try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types; }
					foreach (var t in ts) if (t != null) { s_types.TryAdd(t.FullName, t); s_types.TryAdd(t.Name, t); }
				}
			}
			if (s_types.TryGetValue(name, out var r)) return r;
			if (Type.GetType(name) is Type sys) return sys;
			s_types = null;
			return null;
		}

		static void SetFields(object target, JsonElement e, GameObject root)
		{
			foreach (var p in e.EnumerateObject())
			{
				if (p.Name == "component" || p.Name == "type" && !e.TryGetProperty("component", out _)) continue;
				MemberInfo m = null;
				for (var t = target.GetType(); t != null && m == null; t = t.BaseType) m = (MemberInfo)t.GetField(p.Name, F) ?? t.GetProperty(p.Name, F);
				try
				{
					if (m is FieldInfo f) f.SetValue(target, Value(p.Value, f.FieldType, root));
					else if (m is PropertyInfo pi && pi.CanWrite) pi.SetValue(target, Value(p.Value, pi.PropertyType, root));
					else Debug.LogWarning("View " + (root ? root.name : "") + ": " + target.GetType().Name + " has no field " + p.Name);
				}
				catch (Exception ex) { Debug.LogWarning("View " + (root ? root.name : "") + ": " + target.GetType().Name + "." + p.Name + ": " + (ex.InnerException ?? ex).Message); }
			}
		}

		static object Value(JsonElement v, Type t, GameObject root)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetInt32() != 0 : v.GetBoolean();
			if (t.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
				long bits = 0; foreach (var n in v.GetString().Split('|')) bits |= Convert.ToInt64(Enum.Parse(t, n.Trim(), true));
				return Enum.ToObject(t, bits);
			}
			if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.Object) { var io = Plain(FindType(Str(v, "type")) ?? t); SetFields(io, v, root); return io; }
			if (typeof(Object).IsAssignableFrom(t)) return Ref(v.GetString(), t, root);
			if (t.IsArray)
			{
				var et = t.GetElementType(); var a = Array.CreateInstance(et, v.GetArrayLength()); int i = 0;
				foreach (var x in v.EnumerateArray()) a.SetValue(Value(x, et, root), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var et = t.GetGenericArguments()[0]; var l = (IList)Activator.CreateInstance(t);
				foreach (var x in v.EnumerateArray()) l.Add(Value(x, et, root));
				return l;
			}
			if (v.ValueKind == JsonValueKind.Array)
			{
				int n = v.GetArrayLength();
				foreach (var c in t.GetConstructors())
				{
					var ps = c.GetParameters(); if (ps.Length != n) continue;
					var args = new object[n]; int i = 0;
					foreach (var x in v.EnumerateArray()) { args[i] = Convert.ChangeType(x.GetDouble(), ps[i].ParameterType); i++; }
					return c.Invoke(args);
				}
			}
			if (v.ValueKind == JsonValueKind.Number)
				foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
					if (m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType == typeof(int)) return m.Invoke(null, new object[] { v.GetInt32() });
			// a [Serializable] class without a parameterless constructor is made as the engine's serializer makes it, with no constructor run
			var o = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			SetFields(o, v, root);
			return o;
		}

		// "@path" or "@path:Type": an object in this view by its path below the root ("@" is the root); "$path": another asset.
		static Object Ref(string s, Type t, GameObject root)
		{
			if (string.IsNullOrEmpty(s)) return null;
			if (s[0] == '$') return Resources.Load(s.Substring(1), t);
			if (s[0] != '@') throw new FormatException("not a reference: " + s);
			s = s.Substring(1); string cn = null;
			int c = s.LastIndexOf(':'); if (c >= 0) { cn = s.Substring(c + 1); s = s.Substring(0, c); }
			var tr = s.Length == 0 || s == "." ? root.transform : root.transform.Find(s);
			if (tr == null) throw new FormatException("no object @" + s);
			if (cn != null) { var ct = FindType(cn); return ct != null ? tr.gameObject.GetComponent(ct) : null; }
			if (t == typeof(GameObject)) return tr.gameObject;
			if (typeof(Component).IsAssignableFrom(t)) return tr.gameObject.GetComponent(t);
			return tr.gameObject;
		}
	}
}
