// Stand-in for the Unity engine (UnityEngine): audio sources, clips and listener; they keep their settings, nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool _playing;
		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}
}
