// Stand-in for the Unity engine (UnityEngine): Input (the touches, mouse and keys the host holds), Touch, KeyCode.
namespace UnityEngine
{
	public sealed class Input
	{
		public static int touchCount { get { return EngineHost.Touches.Count; } }
		public static Touch GetTouch(int index) { return new Touch { position = EngineHost.Touches[index] }; }
		public static Vector3 mousePosition { get { return EngineHost.MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && EngineHost._mouseHeld; }
		// Down and Up only on the frame the button changed.
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost._mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && EngineHost._mouseUp; }
		public static bool GetKey(KeyCode key) { return EngineHost.Keys.Contains(key); }
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public enum KeyCode { A = 97 }
}
