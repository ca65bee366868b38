// Stand-in for the Unity engine (UnityEngine): GameObject (components, tag, layer, Unity 3.5 `active`).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _comps = new List<Component>();
		internal readonly Transform _t;
		internal bool _active = true, _prefab, _keep;
		/// <summary>
		/// No range check is made here; Unity logs an error for a layer outside 0 to 31 and keeps
		/// the old one.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted, and FindGameObjectWithTag just gives null for it, while Unity
		/// throws when a tag is not defined in its tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			_t = new Transform { _go = this };
			_comps.Add(_t);
			_prefab = EngineHost._prefabMode;
			if (!_prefab) EngineHost._objects.Add(this);
		}

		public Transform transform { get { return _t; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// This object only (Unity 3.5): scripts get OnDisable / Awake and OnEnable.
		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				foreach (Component c in _comps.ToArray()) if (c is MonoBehaviour m) EngineHost.Refresh(m);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform c in _t._children.ToArray()) c._go.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r._type) is null) AddComponent(r._type);
			Component c = EngineHost.Create(componentType, this);
			EngineHost.Init(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in _comps) if (c is T t) return t;
			return null;
		}

		// Depth first, this object included; only active objects count.
		public T GetComponentInChildren<T>() where T : Component
		{
			T t = _active ? GetComponent<T>() : null;
			for (int i = 0; t is null && i < _t._children.Count; i++) t = _t._children[i]._go.GetComponentInChildren<T>();
			return t;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list)
		{
			if (_active) foreach (Component c in _comps) if (c is T t) list.Add(t);
			foreach (Transform c in _t._children) c._go.Collect(list);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineHost._objects) if (!g._destroyed && g._active && g.tag == tag) return g;
			return null;
		}

		// Calls the method on every script of this active object; an error is logged when none has it.
		public void SendMessage(string methodName, object value = null)
		{
			if (_active && !EngineHost.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
