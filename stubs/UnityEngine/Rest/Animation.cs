// Engine stand-in: legacy Animation, Animator (Mecanim) and their clips/states. No pose is computed; states, parameters and times are kept.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
		public AnimationState animationState { get; internal set; }
		public AnimatorStateInfo animatorStateInfo { get; internal set; }
		public AnimatorClipInfo animatorClipInfo { get; internal set; }
	}

	public class AnimationClip : Motion
	{
		List<AnimationEvent> _events = new List<AnimationEvent>();
		/// <summary>
		/// Length defaults to one second and can be set in this stub, unlike Unity, where it is
		/// read-only and comes from the clip's curves.
		/// </summary>
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports true for a clip with no curves.
		/// </summary>
		public bool empty => false;
		public bool humanMotion => false;
		public Bounds localBounds { get; set; }
		public AnimationEvent[] events { get => _events.ToArray(); set => _events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
		public void AddEvent(AnimationEvent e) { if (e != null) _events.Add(e); }
		/// <summary>
		/// The curve is dropped in this stub, unlike Unity, which adds or replaces an animated
		/// curve on the clip; ClearCurves and EnsureQuaternionContinuity below do nothing either.
		/// </summary>
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve) { }
		public void ClearCurves() { }
		public void EnsureQuaternionContinuity() { }
		/// <summary>
		/// Nothing is written to the GameObject here, unlike Unity, which poses it as the clip
		/// stands at the given time.
		/// </summary>
		public void SampleAnimation(GameObject go, float time) { }
	}
	public class Motion : Object { }

	public class AnimationState : TrackedReference
	{
		internal float start;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length => clip != null ? clip.length : 0f;
		public float time { get => enabled ? (Time.time - start) * speed : 0f; set { start = Time.time - (speed != 0f ? value / speed : 0f); } }
		public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
		internal bool Loops => (wrapMode == WrapMode.Default ? (clip != null ? clip.wrapMode : WrapMode.Default) : wrapMode) is WrapMode.Loop or WrapMode.PingPong or WrapMode.ClampForever;
		internal bool Running => enabled && (Loops || speed == 0f || (Time.time - start) * Mathf.Abs(speed) < length);
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}
	public class TrackedReference { public static implicit operator bool(TrackedReference r) => r != null; }

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> _states = new List<AnimationState>();
		AnimationClip _clip;
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }
		public AnimationClip clip { get => _clip; set { _clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		// A view's "animations": the component's list of clips (the engine's Animations), each a state of its name.
		AnimationClip[] animations { set { foreach (var c in value ?? new AnimationClip[0]) AddClip(c, c?.name); } }
		public AnimationState this[string name] { get { foreach (var s in _states) if (s.name == name) return s; return null; } }
		public IEnumerator GetEnumerator() => _states.ToArray().GetEnumerator();
		public int GetClipCount() => _states.Count;
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			var s = this[newName];
			if (s == null) _states.Add(s = new AnimationState { name = newName });
			s.clip = clip; s.wrapMode = wrapMode;
		}
		/// <summary>
		/// The frame range and the loop frame are ignored in this stub, so the whole clip is added
		/// under the new name, unlike Unity, which builds a clip holding only those frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame = false) => AddClip(clip, newName);
		public void RemoveClip(string name) => _states.RemoveAll(s => s.name == name);
		public void RemoveClip(AnimationClip clip) => _states.RemoveAll(s => s.clip == clip);
		public bool isPlaying { get { foreach (var s in _states) if (s.Running) return true; return false; } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.Running; }
		void OnEnable() { if (playAutomatically && _clip != null) Play(); }

		public bool Play() => _clip != null && Play(_clip.name, PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => _clip != null && Play(_clip.name, mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var o in _states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			s.enabled = true; s.weight = 1f; s.start = Time.time;
			return true;
		}
		/// <summary>
		/// The CrossFade overloads ignore fadeLength in this stub: the state starts at full weight
		/// at once and the others are stopped, unlike Unity, which fades the weights over that
		/// time.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { var s = this[animation]; if (s != null) { if (!s.enabled) s.start = Time.time; s.enabled = true; s.weight = targetWeight; } }
		public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) return null;
			float at = Time.time;
			if (queue == QueueMode.CompleteOthers)
				foreach (var o in _states) if (o != s && o.Running && !o.Loops && o.speed != 0f) at = Mathf.Max(at, o.start + o.length / Mathf.Abs(o.speed));
			s.enabled = true; s.weight = 1f; s.start = at;
			return s;
		}
		public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength) => PlayQueued(animation);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) => PlayQueued(animation, queue, mode);
		public void Stop() { foreach (var s in _states) s.enabled = false; }
		public void Stop(string name) { var s = this[name]; if (s != null) s.enabled = false; }
		public void Rewind() { foreach (var s in _states) s.time = 0f; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which applies the current state of every
		/// animation to the object.
		/// </summary>
		public void Sample() { }
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public int nameHash => fullPathHash;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public float speedMultiplier { get; internal set; }
		public int tagHash { get; internal set; }
		public bool loop { get; internal set; }
		public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash || (fullPathHash != 0 && Animator.StringToHash("Base Layer." + name) == fullPathHash); }
		public bool IsTag(string tag) => Animator.StringToHash(tag) == tagHash;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public int nameHash => Animator.StringToHash(name);
		public AnimatorControllerParameterType type { get; set; }
		public float defaultFloat { get; set; }
		public int defaultInt { get; set; }
		public bool defaultBool { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		// Stand-in content (set by the start, tests or a view): the clips (a state plays the clip of its name), the states (full or short names),
		// the parameters, the state machine behaviours and the triggers that (re)start the state of their name ("Trigger>State": that state).
		public AnimationClip[] clips = new AnimationClip[0];
		public List<string> triggers = new List<string>();
		public List<string> states = new List<string>();
		public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		public virtual AnimationClip[] animationClips => (AnimationClip[])clips.Clone();
		internal virtual AnimationClip Clip(string name) { foreach (var c in clips) if (c != null && c.name == name) return c; return null; }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> _over = new Dictionary<string, AnimationClip>();
		RuntimeAnimatorController _base;
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => _base;
			set { _base = value; if (value != null) { states = value.states; parameters = value.parameters; behaviours = value.behaviours; triggers = value.triggers; } }
		}
		public override AnimationClip[] animationClips { get { var b = _base != null ? _base.animationClips : new AnimationClip[0]; for (int i = 0; i < b.Length; i++) if (b[i] != null && _over.TryGetValue(b[i].name, out var o) && o != null) b[i] = o; return b; } }
		internal override AnimationClip Clip(string name) => _over.TryGetValue(name, out var o) && o != null ? o : _base?.Clip(name);
		public AnimationClip this[string name] { get => _over.TryGetValue(name, out var c) ? c : _base?.Clip(name); set => _over[name] = value; }
		public AnimationClip this[AnimationClip clip] { get => clip == null ? null : this[clip.name]; set { if (clip != null) _over[clip.name] = value; } }
		public int overridesCount => _base != null ? _base.animationClips.Length : 0;
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
	}

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class Animator : Behaviour
	{
		class Layer { public string full, shortName; public float start, startNorm, weight = 1f, evt; public bool set; }
		readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		readonly Dictionary<int, string> _names = new Dictionary<int, string>();
		[System.NonSerialized] readonly List<Layer> _layers = new List<Layer>();
		RuntimeAnimatorController _controller;
		[System.NonSerialized] List<StateMachineBehaviour> _behaviours;
		static readonly List<Animator> s_live = new List<Animator>();
		static bool s_hooked;

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool logWarnings { get; set; } = true;
		public bool fireEvents { get; set; } = true;
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public bool isInitialized => _controller != null;
		/// <summary>
		/// These are fixed values in this stub, unlike Unity, which derives them from the avatar
		/// and the clips: never humanoid, never root motion, zero movement each frame.
		/// </summary>
		public bool isHuman => false;
		public bool hasRootMotion => false;
		public Vector3 deltaPosition => Vector3.zero;
		public Quaternion deltaRotation => Quaternion.identity;
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => _controller;
			set { if (ReferenceEquals(_controller, value)) return; _controller = value; _behaviours = null; _layers.Clear(); }
		}
		public int layerCount => System.Math.Max(1, _layers.Count);

		public static int StringToHash(string name)
		{
			if (name == null) return 0;
			uint crc = 0xFFFFFFFF;
			foreach (char ch in name) { crc ^= (byte)ch; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
			return (int)~crc;
		}
		int Id(string name) { int h = StringToHash(name); if (name != null) _names[h] = name; return h; }

		void OnEnable()
		{
			if (!s_hooked) { s_hooked = true; EngineLoop.afterUpdate += UpdateAll; }
			if (!s_live.Contains(this)) s_live.Add(this);
		}
		void OnDisable() => s_live.Remove(this);
		static void UpdateAll()
		{
			s_live.RemoveAll(a => a == null);
			foreach (var a in s_live.ToArray())
			{
				if (!a.isActiveAndEnabled || a._controller == null) continue;
				if (a._fade is var (fh, fl, fn)) { a._fade = null; a.Play(fh, fl, fn); }
				for (int i = 0; i < a._layers.Count; i++)
					if (a._layers[i].set) { var info = a.GetCurrentAnimatorStateInfo(i); foreach (var b in a.Behaviours().ToArray()) if (b) Messages.Run(() => b.OnStateUpdate(a, info, i)); a.Events(a._layers[i], info); }
			}
		}
		// Clip events whose time the state's clip time passed since the last frame (every loop of a looping clip).
		void Events(Layer l, AnimatorStateInfo info)
		{
			var clip = StateClip(l);
			var evs = clip != null && fireEvents ? clip.events : null;
			if (evs == null || evs.Length == 0 || info.length <= 0f) return;
			float len = info.length, t1 = info.normalizedTime * len, t0 = float.IsNaN(l.evt) ? l.startNorm * len - 1e-4f : l.evt;
			l.evt = t1;
			for (float b = clip.isLooping ? Mathf.Floor(t0 / len) * len : 0f; b <= t1; b += len)
			{
				foreach (var e in evs) { float x = b + e.time; if (x > t0 && x <= t1 && x <= b + len) Fire(e); }
				if (!clip.isLooping) break;
			}
		}
		void Fire(AnimationEvent e)
		{
			foreach (var c in GetComponents<MonoBehaviour>())
			{
				var m = Messages.Find(c.GetType(), e.functionName, -1);
				if (m == null) continue;
				var ps = m.GetParameters(); var t = ps.Length == 1 ? ps[0].ParameterType : null;
				Messages.Call(c, m, t == null ? null : t == typeof(float) ? e.floatParameter : t == typeof(int) ? e.intParameter : t == typeof(string) ? e.stringParameter : t == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter);
			}
		}

		List<StateMachineBehaviour> Behaviours()
		{
			if (_behaviours == null)
			{
				_behaviours = new List<StateMachineBehaviour>();
				if (_controller != null) foreach (var b in _controller.behaviours) if (b) _behaviours.Add(Instantiate(b));
			}
			return _behaviours;
		}
		public T GetBehaviour<T>() where T : StateMachineBehaviour { foreach (var b in Behaviours()) if (b is T t) return t; return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { var l = new List<T>(); foreach (var b in Behaviours()) if (b is T t) l.Add(t); return l.ToArray(); }

		public void SetFloat(string name, float v) => _floats[Id(name)] = v;
		public void SetFloat(int id, float v) => _floats[id] = v;
		/// <summary>
		/// dampTime and deltaTime are ignored in this stub, so the value is set at once, unlike
		/// Unity, which moves the parameter toward it over time.
		/// </summary>
		public void SetFloat(string name, float v, float dampTime, float deltaTime) => SetFloat(name, v);
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => _floats.TryGetValue(id, out var v) ? v : Def(id)?.defaultFloat ?? 0f;
		public void SetInteger(string name, int v) => _ints[Id(name)] = v;
		public void SetInteger(int id, int v) => _ints[id] = v;
		public int GetInteger(string name) => GetInteger(StringToHash(name));
		public int GetInteger(int id) => _ints.TryGetValue(id, out var v) ? v : Def(id)?.defaultInt ?? 0;
		public void SetBool(string name, bool v) => _bools[Id(name)] = v;
		public void SetBool(int id, bool v) => _bools[id] = v;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => _bools.TryGetValue(id, out var v) ? v : Def(id)?.defaultBool ?? false;
		public void SetTrigger(string name) => SetTrigger(Id(name));
		public void SetTrigger(int id) { var n = _controller?.triggers.Find(t => StringToHash(t.Split('>')[0]) == id); if (n != null) Play(n.Substring(n.IndexOf('>') + 1), -1, 0f); else _bools[id] = true; }
		public void ResetTrigger(string name) => _bools[Id(name)] = false;
		public void ResetTrigger(int id) => _bools[id] = false;
		public bool IsParameterControlledByCurve(string name) => false;
		AnimatorControllerParameter Def(int id) { if (_controller != null) foreach (var p in _controller.parameters) if (p != null && p.nameHash == id) return p; return null; }

		List<AnimatorControllerParameter> Params()
		{
			var l = new List<AnimatorControllerParameter>();
			var seen = new HashSet<int>();
			if (_controller != null) foreach (var p in _controller.parameters) if (p != null && seen.Add(p.nameHash)) l.Add(p);
			void add(IEnumerable<int> ids, AnimatorControllerParameterType t) { foreach (var id in ids) if (_names.TryGetValue(id, out var n) && seen.Add(id)) l.Add(new AnimatorControllerParameter { name = n, type = t }); }
			add(_floats.Keys, AnimatorControllerParameterType.Float); add(_ints.Keys, AnimatorControllerParameterType.Int); add(_bools.Keys, AnimatorControllerParameterType.Bool);
			return l;
		}
		public int parameterCount => Params().Count;
		public AnimatorControllerParameter[] parameters => Params().ToArray();
		public AnimatorControllerParameter GetParameter(int index) { var l = Params(); return index >= 0 && index < l.Count ? l[index] : null; }

		Layer L(int layer)
		{
			if (layer < 0) layer = 0;
			while (_layers.Count <= layer) _layers.Add(new Layer());
			return _layers[layer];
		}
		public float GetLayerWeight(int layer) => layer == 0 ? 1f : L(layer).weight;
		public void SetLayerWeight(int layer, float w) => L(layer).weight = w;
		/// <summary>
		/// Layers above 0 are given made-up names in this stub, unlike Unity, which returns the
		/// names set in the controller.
		/// </summary>
		public string GetLayerName(int layer) => layer == 0 ? "Base Layer" : "Layer " + layer;
		/// <summary>
		/// Any name but "Base Layer" gives -1 in this stub, unlike Unity, which also finds the
		/// controller's other layers.
		/// </summary>
		public int GetLayerIndex(string name) => name == "Base Layer" ? 0 : -1;

		string Resolve(int hash)
		{
			if (_controller != null) foreach (var s in _controller.states) if (s != null && (StringToHash(s) == hash || StringToHash(Short(s)) == hash || StringToHash("Base Layer." + s) == hash)) return s;
			return _names.TryGetValue(hash, out var n) ? n : null;
		}
		static string Short(string s) { int d = s.LastIndexOf('.'); return d >= 0 ? s.Substring(d + 1) : s; }
		public bool HasState(int layer, int stateID) => _controller != null && (_controller.states.Count == 0 || Resolve(stateID) != null);

		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
		public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
		public void Play(string stateName, int layer, float normalizedTime) { if (stateName != null) Id(stateName); Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
		public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			_fade = null;
			string n = Resolve(stateNameHash);
			if (n == null) { if (logWarnings) Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
			var l = L(layer);
			bool same = l.set && l.full == n;
			if (same && float.IsNegativeInfinity(normalizedTime)) return;
			var bs = Behaviours().ToArray();
			int li = System.Math.Max(0, layer);
			if (l.set && !same) { var old = GetCurrentAnimatorStateInfo(li); foreach (var b in bs) if (b) Messages.Run(() => b.OnStateExit(this, old, li)); }
			l.full = n.Contains(".") ? n : "Base Layer." + n; l.shortName = Short(n); l.set = true;
			l.start = Time.time; l.startNorm = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime; l.evt = float.NaN;
			if (!same) { var info = GetCurrentAnimatorStateInfo(li); foreach (var b in bs) if (b) Messages.Run(() => b.OnStateEnter(this, info, li)); }
		}
		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer, fixedTime);
		// A cross-fade (duration > 0) takes the new state at the next animator update, as the current state stays the old one meanwhile.
		(int h, int l, float n)? _fade;
		public void CrossFade(string stateName, float transitionDuration) => CrossFade(stateName, transitionDuration, -1, float.NegativeInfinity);
		public void CrossFade(string stateName, float transitionDuration, int layer) => CrossFade(stateName, transitionDuration, layer, float.NegativeInfinity);
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { if (stateName != null) Id(stateName); CrossFade(StringToHash(stateName), transitionDuration, layer, normalizedTime); }
		public void CrossFade(int stateHashName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { if (transitionDuration > 0f) _fade = (stateHashName, layer, normalizedTime); else Play(stateHashName, layer, normalizedTime); }
		/// <summary>
		/// The transition duration and fixed time are ignored in this stub: the state is played at
		/// once from its start, and playing the state that is already current does nothing, unlike
		/// Unity, which blends over the given seconds.
		/// </summary>
		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1, float fixedTime = 0f) => Play(stateName, layer, float.NegativeInfinity);
		public void CrossFadeInFixedTime(int stateHashName, float transitionDuration, int layer = -1, float fixedTime = 0f) => Play(stateHashName, layer, float.NegativeInfinity);

		AnimationClip StateClip(Layer l) => l.set && _controller != null ? _controller.Clip(l.shortName) : null;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var l = L(layerIndex);
			if (!l.set) return new AnimatorStateInfo { length = 1f, speed = 1f, speedMultiplier = 1f };
			var clip = StateClip(l);
			float len = clip != null && clip.length > 0f ? clip.length : 1f;
			return new AnimatorStateInfo
			{
				fullPathHash = StringToHash(l.full), shortNameHash = StringToHash(l.shortName), length = len, speed = 1f, speedMultiplier = speed,
				loop = clip != null && clip.isLooping, normalizedTime = l.startNorm + (Time.time - l.start) * speed / len
			};
		}
		/// <summary>
		/// Always an empty default in this stub, unlike Unity, which describes the target state
		/// while a transition runs.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;
		/// <summary>
		/// Always false here, because this stub never has a transition running, unlike Unity.
		/// </summary>
		public bool IsInTransition(int layerIndex) => false;
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { var c = StateClip(L(layerIndex)); return c != null ? new[] { new AnimatorClipInfo { clip = c, weight = 1f } } : new AnimatorClipInfo[0]; }
		public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
		public int GetCurrentAnimatorClipInfoCount(int layerIndex) => GetCurrentAnimatorClipInfo(layerIndex).Length;
		public void Rebind() { _layers.Clear(); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which advances the animator by the given time;
		/// here the times come only from Time.time.
		/// </summary>
		public void Update(float deltaTime) { }
		public void StopPlayback() { }
		public void StartPlayback() { }
	}
}
