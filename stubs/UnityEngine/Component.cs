// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go._t; } }
		public override string name { get { return _go.name; } set { _go.name = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return _go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour m) EngineHost.Refresh(m);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// _on: Awake ran and OnEnable was the last of OnEnable/OnDisable sent.
		[NonSerialized] internal bool _awoken, _on, _started;
		[NonSerialized] internal Action _fixedUpdate, _update, _lateUpdate;

		// Runs the routine at once up to its first yield.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { _e = routine, _owner = this };
			EngineHost.Advance(c);
			if (!c._done) EngineHost._routines.Add(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			if (EngineHost.Find(GetType(), methodName)?[0]?.Invoke(this, null) is IEnumerator e) return StartCoroutine(e);
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class Coroutine
	{
		internal IEnumerator _e;
		internal MonoBehaviour _owner;
		internal object _wait;
		internal bool _done;
		internal int _frame;
	}
}
