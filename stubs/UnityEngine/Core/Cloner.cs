// Engine stand-in: Instantiate as a deep copy of the object tree (serialized fields copied, references into the tree remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly s_engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			// A null original logs an error and returns null here, unlike Unity, which throws an
			// ArgumentException with this message.
			if (!original) { Debug.LogError("The Object you want to instantiate is null."); return null; }
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
				CopyFields(original, copy, m);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool old = EngineLoop.assetMode; EngineLoop.assetMode = true;
			GameObject root;
			try { root = CloneTree(srcGo, map); }
			finally { EngineLoop.assetMode = old; }
			foreach (var kv in new List<KeyValuePair<object, object>>(map)) if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);
			root.name = srcGo.name + "(Clone)";
			var rt = root.transform;
			if (parent != null)
			{
				rt.m_parent = parent; parent.m_children.Add(rt);
				if (worldStays) { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
			}
			if (pos.HasValue) rt.position = pos.Value;
			if (rot.HasValue) rt.rotation = rot.Value;
			var all = rt.GetComponentsInChildren<Transform>(true);
			foreach (var t in all) { t.m_go.m_asset = EngineLoop.assetMode; t.m_go.m_dontDestroy = false; }
			if (!EngineLoop.assetMode)
				foreach (var t in all) if (t.m_go.activeInHierarchy) foreach (var c in t.m_go.m_components.ToArray()) if (!c.m_destroyed && t.m_go.activeInHierarchy) Activation.Awaken(c);
			return original is GameObject ? root : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, hideFlags = src.hideFlags };
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			foreach (var c in src.m_components)
			{
				if (c.m_destroyed) continue;
				Component n;
				if (c is Transform st)
				{
					n = st.GetType() == typeof(Transform) ? go.transform : go.transform.ReplaceWith(st.GetType());
					var nt = (Transform)n; nt.m_lp = st.m_lp; nt.m_lr = st.m_lr; nt.m_ls = st.m_ls;
				}
				else { n = (Component)Activator.CreateInstance(c.GetType(), true); go.Attach(n, false); }
				if (c is Behaviour b) ((Behaviour)n).enabledRaw = b.enabledRaw;
				map[c] = n;
			}
			foreach (var ch in src.m_transform.m_children)
			{
				var cg = CloneTree(ch.m_go, map);
				cg.m_transform.m_parent = go.m_transform; go.m_transform.m_children.Add(cg.m_transform);
			}
			return go;
		}
		static FieldInfo[] Fields(Type t)
		{
			if (s_fields.TryGetValue(t, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var bt = t; bt != null && bt != typeof(MonoBehaviour) && bt != typeof(Behaviour) && bt != typeof(Component) && bt != typeof(Transform) && bt != typeof(Object) && bt != typeof(object); bt = bt.BaseType)
				foreach (var f in bt.GetFields(F))
				{
					if (f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool engine = bt.Assembly == s_engine;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
					l.Add(f);
				}
			return s_fields[t] = l.ToArray();
		}
		/// <summary>As the engine's serializer leaves a new component: null serialized arrays, lists, strings and plain classes filled.</summary>
		internal static void InitSerialized(object c, int depth = 0)
		{
			// Filling stops below four levels of nested plain classes, which is shallower than the
			// depth limit of ten that Unity's serializer applies.
			if (depth > 3) return;
			foreach (var f in Fields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					var v = Activator.CreateInstance(t);
					if (!(v is System.Collections.IList)) InitSerialized(v, depth + 1);
					f.SetValue(c, v);
				}
			}
		}
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == s_engine) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			// Nested containers such as List<List<int>> or arrays of lists pass this check and are
			// copied, unlike Unity, which does not serialize nested container types.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsGenericType || t.IsInterface || t.IsAbstract) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, Value(f.GetValue(src), map, f.DeclaringType.Assembly == s_engine));
		}
		static object Value(object v, Dictionary<object, object> map, bool engine)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length); map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, engine), i);
				return n;
			}
			if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t); map[v] = n;
				foreach (var x in l) n.Add(Value(x, map, engine));
				return n;
			}
			if (engine && v is IDictionary d && t.IsGenericType)
			{
				var n = (IDictionary)Activator.CreateInstance(t); map[v] = n;
				foreach (DictionaryEntry e in d) n[e.Key] = Value(e.Value, map, engine);
				return n;
			}
			if (t.IsValueType) { if (t.IsPrimitive || t.Assembly == s_engine) return v; var bx = Activator.CreateInstance(t); CopyFields(v, bx, map); return bx; }
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				var n = Activator.CreateInstance(t, true); map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
