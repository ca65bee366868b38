// Stand-in for the Unity engine (UnityEngine): EngineHost, the host's side of the engine (frames, script messages, levels, prefabs, Instantiate's copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // the engine's own serialization rules read [NonSerialized] and [Serializable]

namespace UnityEngine
{
	public static class EngineHost
	{
		// Settings read by Application, Screen, SystemInfo and Time, and the input the host holds.
		public static bool IsEditor, IsWebPlayer;
		public static string SrcValue = "";
		public static string DataPath = DefaultDataPath;
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		public static int ProcessorCount = 2, GraphicsMemorySize = 1024;
		public static float FrameLength = 1f / 60f;
		public static List<Vector2> Touches = new List<Vector2>();
		public static bool MouseHeld;
		public static Vector3 MousePosition;
		public static HashSet<KeyCode> Keys = new HashSet<KeyCode>();

		static string DefaultDataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		static readonly Dictionary<string, Action> _levels = new Dictionary<string, Action>();
		internal static readonly List<Object> _all = new List<Object>();
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<Object> _destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> _routines = new List<Coroutine>();
		static readonly List<MonoBehaviour> _scripts = new List<MonoBehaviour>();
		static List<MonoBehaviour> _pending = new List<MonoBehaviour>();
		static bool _building, _dirty;
		internal static bool _prefabMode, _mouseHeld, _mouseDown, _mouseUp;
		internal static string _loadName;
		internal static AsyncOperation _loadOp;
		static double _fixedAcc;

		#region Host API
		public static void RegisterLevel(string name, Action build) { _levels[name] = build; }

		// Objects created inside are assets: no messages, kept across loads, not found by Find*.
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			bool was = _prefabMode;
			_prefabMode = true;
			try { return build(); }
			finally { _prefabMode = was; }
		}

		public static void LoadNow(string name)
		{
			_loadName = null;
			_loadOp = null;
			Load(name);
			Compact();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Seconds(float s)
		{
			double end = Time._real + s - 1e-6;
			while (Time._real < end) Frame();
		}

		// Start, fixed steps (FixedUpdate then physics), Update, coroutines, animation, LateUpdate, end of frame.
		public static void Frame()
		{
			float dt = Time.deltaTime;
			Time._real += FrameLength;
			Time._frame++;
			// As on a device, the first touch is mouse button 0, held at its position.
			bool held = MouseHeld || Touches.Count > 0;
			if (Touches.Count > 0) MousePosition = new Vector3(Touches[0].x, Touches[0].y, 0f);
			_mouseDown = held && !_mouseHeld;
			_mouseUp = !held && _mouseHeld;
			_mouseHeld = held;
			WWW.Pump();
			for (int i = 0; i < _scripts.Count; i++) Begin(_scripts[i]);
			// The steps are not capped, unlike Unity's maximum allowed timestep, so a long
			// FrameLength or timeScale runs every fixed step it covers in one frame.
			for (_fixedAcc += dt; _fixedAcc + 1e-7 >= Time.fixedDeltaTime; _fixedAcc -= Time.fixedDeltaTime)
			{
				Time._fixed = true;
				try { Run(0); Physics.Step(Time.fixedDeltaTime); }
				finally { Time._fixed = false; }
			}
			Run(1);
			StepRoutines();
			Animation.StepAll(dt);
			Run(2);
			EndOfFrame();
		}

		// Destroys every object, forgets levels, and puts time, input and settings back to their defaults.
		public static void Reset()
		{
			foreach (GameObject g in _objects.ToArray()) if (g._t._parent is null) DestroyNow(g);
			foreach (Object o in _all.ToArray()) o._destroyed = true;
			_all.Clear(); _objects.Clear(); _scripts.Clear(); _routines.Clear(); _destroyQueue.Clear(); _pending.Clear(); _levels.Clear();
			_building = _prefabMode = _dirty = _mouseHeld = _mouseDown = _mouseUp = false;
			_loadName = null; _loadOp = null; _fixedAcc = 0;
			IsEditor = IsWebPlayer = false; SrcValue = ""; DataPath = DefaultDataPath;
			ScreenWidth = 1280; ScreenHeight = 720; ProcessorCount = 2; GraphicsMemorySize = 1024; FrameLength = 1f / 60f;
			Touches = new List<Vector2>(); MouseHeld = false; MousePosition = Vector3.zero; Keys = new HashSet<KeyCode>();
			Application._level = "";
			Time._real = 0; Time._frame = 0; Time._fixed = false; Time.timeScale = 1f;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			QualitySettings.names = new string[0]; QualitySettings._level = 0;
			Random._r = new System.Random(1);
			WWW.Reset();
			Physics.Reset();
		}
		#endregion

		#region Hooks for the other engine types
		// Components of type T on live, active game objects (prefabs aside).
		internal static IEnumerable<T> Live<T>()
		{
			var r = new List<T>();
			foreach (GameObject g in _objects)
				if (!g._destroyed && g._active) foreach (Component c in g._comps) if (c is T t) r.Add(t);
			return r;
		}

		// Like SendMessage, silent without receiver, to disabled scripts too; true when one had the method.
		internal static bool Send(GameObject go, string method, object arg)
		{
			bool any = false;
			if (!go._prefab)
				foreach (Component c in go._comps.ToArray())
					if (c is MonoBehaviour m && m._awoken && !m._destroyed) any |= Call(m, method, arg);
			return any;
		}
		#endregion

		#region Frame parts
		static void Begin(MonoBehaviour s)
		{
			if (s._started || !s._on || s._destroyed) return;
			s._started = true;
			Call(s, "Start", null);
		}

		// 0 FixedUpdate, 1 Update, 2 LateUpdate; scripts added meanwhile wait for the next pass.
		static void Run(int phase)
		{
			for (int i = 0, n = _scripts.Count; i < n; i++)
			{
				MonoBehaviour s = _scripts[i];
				if (phase < 2) Begin(s);
				else if (!s._started) continue;
				Action a = phase == 0 ? s._fixedUpdate : phase == 1 ? s._update : s._lateUpdate;
				if (a != null && s._on && !s._destroyed)
				{
					try { a(); }
					catch (Exception e) { LogException(e); }
				}
			}
		}

		static void StepRoutines()
		{
			for (int i = 0, n = _routines.Count; i < n; i++)
			{
				Coroutine c = _routines[i];
				if (c._done) continue;
				if (c._owner._destroyed || !c._owner._go._active) c._done = true;
				else if (c._frame != Time._frame && Ready(c._wait)) Advance(c);
			}
			_routines.RemoveAll(c => c._done);
		}

		static bool Ready(object wait)
		{
			// Only WWW, AsyncOperation and Coroutine are waited on; any other yielded value, such
			// as WaitForSeconds, resumes the routine on the next frame, unlike Unity, which waits
			// out the seconds.
			return wait is WWW w ? w.isDone : wait is AsyncOperation a ? a.isDone : !(wait is Coroutine c) || c._done;
		}

		internal static void Advance(Coroutine c)
		{
			c._frame = Time._frame;
			try { if (c._e.MoveNext()) { c._wait = c._e.Current; return; } }
			catch (Exception e) { LogException(e); }
			c._done = true;
		}

		static void EndOfFrame()
		{
			while (_destroyQueue.Count > 0)
			{
				Object[] q = _destroyQueue.ToArray();
				_destroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
			if (_loadOp != null && (_loadOp.progress = Math.Min(1f, _loadOp.progress + 0.25f)) >= 1f)
			{
				AsyncOperation op = _loadOp;
				_loadOp = null;
				Load(op._level);
				op.isDone = true;
			}
			if (_loadName != null)
			{
				string n = _loadName;
				_loadName = null;
				Load(n);
			}
			Compact();
		}

		// Destroys the objects not kept by DontDestroyOnLoad, then builds the level; its scripts wake when the builder returns.
		static void Load(string name)
		{
			if (!_levels.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in _objects.ToArray()) if (g._t._parent is null && !g._keep) DestroyNow(g);
			Application._level = name;
			_building = true;
			try { build(); }
			finally { _building = false; }
			List<MonoBehaviour> p = _pending;
			_pending = new List<MonoBehaviour>();
			foreach (MonoBehaviour m in p) Refresh(m);
		}

		static void Compact()
		{
			if (!_dirty) return;
			_dirty = false;
			_all.RemoveAll(o => o._destroyed);
			_objects.RemoveAll(g => g._destroyed);
			_scripts.RemoveAll(s => s._destroyed);
		}
		#endregion

		#region Lifecycle and messages
		internal static Component Create(Type type, GameObject go)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = go;
			go._comps.Add(c);
			return c;
		}

		internal static void Init(Component c)
		{
			if (c._go._prefab || !(c is MonoBehaviour m)) return;
			if (_building) _pending.Add(m);
			else Refresh(m);
		}

		// Brings a script in line with its object's state: Awake once active, then OnEnable / OnDisable.
		internal static void Refresh(MonoBehaviour m)
		{
			GameObject g = m._go;
			if (_building || g._prefab) return;
			if (m._destroyed || !g._active)
			{
				if (m._on) { m._on = false; Call(m, "OnDisable", null); }
				return;
			}
			if (!m._awoken)
			{
				m._awoken = true;
				_scripts.Add(m);
				m._fixedUpdate = Del(m, "FixedUpdate");
				m._update = Del(m, "Update");
				m._lateUpdate = Del(m, "LateUpdate");
				Call(m, "Awake", null);
				if (m._destroyed || !g._active) return;
			}
			if (m._on != m.enabled)
			{
				m._on = m.enabled;
				Call(m, m._on ? "OnEnable" : "OnDisable", null);
			}
		}

		internal static void DestroyNow(Object o)
		{
			// Destroying a Transform is silently ignored here, whereas Unity logs an error that it
			// is not allowed.
			if (o is null || o._destroyed || o is Transform) return;
			_dirty = true;
			if (o is GameObject g)
			{
				foreach (Transform t in g._t._children.ToArray()) DestroyNow(t._go);
				foreach (Component c in g._comps.ToArray()) DestroyNow(c);
				g._t._parent?._children.Remove(g._t);
				g._t._destroyed = g._destroyed = true;
				return;
			}
			if (o is MonoBehaviour m)
			{
				if (m._on) { m._on = false; Call(m, "OnDisable", null); }
				if (m._awoken) Call(m, "OnDestroy", null);
			}
			o._destroyed = true;
			if (o is Component k) k._go._comps.Remove(k);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();

		// The most derived declaration of the name, whatever its visibility: [without parameter, with one].
		internal static MethodInfo[] Find(Type type, string name)
		{
			if (_methods.TryGetValue((type, name), out MethodInfo[] r)) return r;
			for (Type t = type; r == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.ContainsGenericParameters && mi.GetParameters().Length < 2)
						(r ??= new MethodInfo[2])[mi.GetParameters().Length] = mi;
			return _methods[(type, name)] = r;
		}

		static Action Del(MonoBehaviour m, string name)
		{
			MethodInfo mi = Find(m.GetType(), name)?[0];
			return mi != null && mi.ReturnType == typeof(void) ? (Action)Delegate.CreateDelegate(typeof(Action), m, mi) : null;
		}

		// With the argument when the method takes one; a returned IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour m, string name, object arg)
		{
			MethodInfo[] r = Find(m.GetType(), name);
			if (r == null) return false;
			bool one = r[1] != null && (r[0] == null || (arg != null && r[1].GetParameters()[0].ParameterType.IsInstanceOfType(arg)));
			try
			{
				if ((one ? r[1].Invoke(m, new[] { arg }) : r[0].Invoke(m, null)) is IEnumerator e) m.StartCoroutine(e);
			}
			catch (Exception e) { LogException(e is TargetInvocationException t ? t.InnerException : e); }
			return true;
		}

		// As the engine does: the error is printed and the frame goes on.
		static void LogException(Exception e) { Console.Out.WriteLine(e); }
		#endregion

		#region Instantiate
		internal static Object Clone(Object original, bool pose, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?._go;
			if (src is null) throw new ArgumentException("Instantiate: the original is not a GameObject or a Component.");
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			GameObject root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			root._t._lp = pose ? position : src._t.position;
			root._t.localRotation = pose ? rotation : src._t.rotation;
			foreach (var (a, b) in pairs) CopyFields(a, b, map);
			foreach (var (a, b) in pairs) if (!b._destroyed) Init(b);
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var d = new GameObject(s.name) { layer = s.layer, tag = s.tag, _active = s._active };
			map[s] = d;
			map[s._t] = d._t;
			d._t._lp = s._t._lp; d._t._lr = s._t._lr; d._t._ls = s._t._ls;
			foreach (Component c in s._comps)
				if (!(c is Transform)) { Component n = Create(c.GetType(), d); map[c] = n; pairs.Add((c, n)); }
			foreach (Transform ch in s._t._children)
			{
				Transform n = CloneTree(ch._go, map, pairs)._t;
				n._parent = d._t;
				d._t._children.Add(n);
			}
			return d;
		}

		static readonly object Skip = new object();
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		// Engine types: every field but [NonSerialized] ones; other types: the public and [SerializeField] ones the engine serializes.
		static FieldInfo[] Fields(Type type)
		{
			if (_fields.TryGetValue(type, out FieldInfo[] r)) return r;
			var list = new List<FieldInfo>();
			Type stop = typeof(Component).IsAssignableFrom(type) ? typeof(Component) : typeof(object);
			for (Type t = type; t != stop && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (IsEngine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly)))
						list.Add(f);
			return _fields[type] = list.ToArray();
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object v = Copy(f.GetValue(from), map, IsEngine(f.DeclaringType));
				if (v != Skip) f.SetValue(to, v);
			}
		}

		// References into the copied hierarchy go to the copies; arrays, lists and [Serializable] classes are copied deep.
		static object Copy(object v, Dictionary<Object, Object> map, bool engine)
		{
			// A null field of a Serializable class type stays null in the copy, whereas Unity's
			// serializer fills such a field with a new instance.
			if (v is null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			Type t = v.GetType();
			// Value types are copied whole, so fields of a struct not marked Serializable reach
			// the copy, where Unity would not serialize them and the copy would keep their
			// defaults.
			if (t.IsValueType) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Unskip(Copy(a.GetValue(i), map, engine)), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(Unskip(Copy(e, map, engine)));
				return r;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(v is Delegate) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object r = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, r, map);
				return r;
			}
			return engine ? v : Skip;
		}

		static object Unskip(object v) { return v == Skip ? null : v; }
		#endregion
	}
}
