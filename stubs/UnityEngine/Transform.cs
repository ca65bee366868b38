// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy and TRS maths by composition).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 _lp, _ls = Vector3.one;
		internal Quaternion _lr = Quaternion.identity;
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
		public Quaternion localRotation { get { return _lr; } set { _lr = Quaternion.Normalize(value); } }
		public Vector3 localScale { get { return _ls; } set { _ls = value; } }

		public Vector3 position
		{
			get { return _parent is null ? _lp : _parent.TransformPoint(_lp); }
			set { _lp = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent is null ? _lr : _parent.rotation * _lr; }
			set { _lr = Quaternion.Normalize(_parent is null ? value : Quaternion.Inverse(_parent.rotation) * value); }
		}

		// Without the skew a rotated parent gives.
		public Vector3 lossyScale { get { return _parent is null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }

		// Keeps the world pose.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				_parent?._children.Remove(this);
				_parent = value;
				value?._children.Add(this);
				position = p;
				rotation = r;
				_ls = value is null ? s : Div(s, value.lossyScale);
			}
		}

		public Transform root { get { Transform t = this; while (t._parent is not null) t = t._parent; return t; } }
		public int childCount { get { return _children.Count; } }

		// "a/b": a direct child named a, then its child named b.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t._children.Find(c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = _lp + _lr * Vector3.Scale(_ls, p);
			return _parent is null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent is not null) p = _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(_lr) * (p - _lp), _ls);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion e = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = _lr * e;
			else rotation = e * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { localRotation = _lr * Quaternion.AngleAxis(angle, axis); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}

		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
	}
}
