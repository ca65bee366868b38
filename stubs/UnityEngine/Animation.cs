// Stand-in for the Unity engine (UnityEngine): legacy animation (clips with local position curves and events, played on a transform).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only these three modes exist here; Unity's Loop and PingPong are missing, so no clip can
	/// repeat or bounce.
	/// </summary>
	public enum WrapMode { Default = 0, Once = 1, ClampForever = 8 }

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Linear between keys, held before the first and after the last.
		public float Evaluate(float t)
		{
			// Keys carry no tangents here, so a curve that Unity would ease through with smooth
			// tangents comes out as straight segments.
			if (keys == null || keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t <= b.time) return b.time > a.time ? a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time) : b.value;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		internal readonly List<(string path, string property, AnimationCurve curve)> _curves = new List<(string, string, AnimationCurve)>();
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		// The last key or event time.
		public float length
		{
			get
			{
				float l = 0f;
				foreach (var c in _curves) if (c.curve.keys != null && c.curve.keys.Length > 0) l = Mathf.Max(l, c.curve.keys[c.curve.keys.Length - 1].time);
				foreach (AnimationEvent e in _events) l = Mathf.Max(l, e.time);
				return l;
			}
		}

		// Properties "localPosition.x/y/z" of the transform at relativePath ("" for the animated object).
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			_curves.RemoveAll(c => c.path == relativePath && c.property == propertyName);
			if (curve != null) _curves.Add((relativePath, propertyName, curve));
		}

		public void AddEvent(AnimationEvent evt)
		{
			_events.Add(evt);
			_events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1f, time;
		public WrapMode wrapMode;
		internal bool _playing, _held, _fresh;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		WrapMode _wrapMode;
		[NonSerialized] Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

		// Setting it sets every state's mode, as the engine does.
		public WrapMode wrapMode
		{
			set { _wrapMode = value; foreach (AnimationState s in _states.Values) s.wrapMode = value; }
		}

		public AnimationState this[string name]
		{
			get
			{
				if (!_states.TryGetValue(name, out AnimationState s) && clip != null && clip.name == name)
					_states[name] = s = new AnimationState { clip = clip, wrapMode = _wrapMode };
				return s;
			}
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			Stop();
			s._playing = s._fresh = true;
			return true;
		}

		// Stops and rewinds every state.
		public void Stop()
		{
			foreach (AnimationState s in _states.Values) { s._playing = s._held = false; s.time = 0f; }
		}

		internal static void StepAll(float dt)
		{
			foreach (Animation a in EngineHost.Live<Animation>())
				if (a.enabled)
					foreach (AnimationState s in a._states.Values.Where(s => s._playing && !s._held).ToList()) a.Step(s, dt);
		}

		// Advances the state, applies the curves, fires the events passed, then wraps (Once stops,
		// ClampForever holds the last pose with normalizedTime back at 0).
		void Step(AnimationState s, float dt)
		{
			float len = s.length, prev = s.time, cur = prev + dt * s.speed;
			bool fresh = s._fresh, end = cur >= len;
			s._fresh = false;
			s.time = end ? len : cur;
			foreach (var c in s.clip._curves)
			{
				Transform t = c.path == "" ? transform : transform.FindChild(c.path);
				int axis = "xyz".IndexOf(c.property[c.property.Length - 1]);
				// Curves on any property but a localPosition axis are stored yet never applied,
				// whereas Unity animates the other properties too.
				if (t == null || axis < 0 || !c.property.Contains("ocalPosition.")) continue;
				Vector3 p = t.localPosition;
				p[axis] = c.curve.Evaluate(s.time);
				t.localPosition = p;
			}
			foreach (AnimationEvent e in s.clip._events.ToList())
				if ((e.time > prev || (fresh && e.time == prev)) && e.time <= s.time) EngineHost.Send(gameObject, e.functionName, null);
			if (!end || !s._playing) return;
			WrapMode m = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
			if (m == WrapMode.ClampForever) { s.time = 0f; s._held = true; }
			else { s._playing = false; s.time = 0f; }
		}
	}
}
