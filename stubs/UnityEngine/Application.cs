// Stand-in for the Unity engine (UnityEngine): Application, AsyncOperation, Time, Screen, SystemInfo, QualitySettings.
using System;

namespace UnityEngine
{
	public sealed class Application
	{
		internal static string _level = "";
		public static bool isEditor { get { return EngineHost.IsEditor; } }
		public static bool isWebPlayer { get { return EngineHost.IsWebPlayer; } }
		public static string srcValue { get { return EngineHost.SrcValue; } }
		public static string dataPath { get { return EngineHost.DataPath; } }
		public static string loadedLevelName { get { return _level; } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { EngineHost._loadName = name; }

		// progress rises by a quarter each frame; the level loads at the end of the frame it reaches 1.
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost._loadOp = new AsyncOperation { _level = levelName }; }

		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
	}

	public class AsyncOperation
	{
		internal string _level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	// The simulated clock: frames of EngineHost.FrameLength.
	public sealed class Time
	{
		internal static double _real;
		internal static int _frame;
		internal static bool _fixed;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float deltaTime { get { return _fixed ? fixedDeltaTime : EngineHost.FrameLength * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)_real; } }
	}

	public sealed class Screen
	{
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	// The host's device (a dual-core device with 1 GB of graphics memory unless it says otherwise).
	public sealed class SystemInfo
	{
		public static int processorCount { get { return EngineHost.ProcessorCount; } }
		public static int graphicsMemorySize { get { return EngineHost.GraphicsMemorySize; } }
	}

	public sealed class QualitySettings
	{
		internal static int _level;
		// Filled by the host.
		public static string[] names { get; set; } = new string[0];
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { _level = index; }
		public static int GetQualityLevel() { return _level; }
	}
}
