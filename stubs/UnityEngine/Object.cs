// Stand-in for the Unity engine (UnityEngine): the base Object (name, Instantiate, Destroy, null when destroyed).
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		string _name = "";

		public Object() { EngineHost._all.Add(this); }

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return o is null || o._destroyed; }
		public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return EngineHost.Clone(original, false, default, default); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineHost.Clone(original, true, position, rotation); }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { if (!Dead(obj) && !EngineHost._destroyQueue.Contains(obj)) EngineHost._destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g is not null) g.transform.root.gameObject._keep = true;
		}

		// Components on live, active objects.
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.Live<Component>().Where(type.IsInstanceOfType).ToArray(); }
		/// <summary>
		/// Only components are searched, so a type such as GameObject finds nothing in this stub,
		/// unlike Unity, which also finds game objects.
		/// </summary>
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}
}
