// Shared base of the tests: a fresh engine and game state, the host's levels registered, the output captured.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public abstract class HostTest : IDisposable
{
	readonly TextWriter _console = Console.Out;
	readonly CultureInfo _culture = CultureInfo.CurrentCulture;
	protected readonly StringWriter Output = new StringWriter();

	protected HostTest()
	{
		EngineHost.Reset();
		// The game's static state: singletons and what they keep between levels.
		foreach (Type t in new[] { typeof(GameManager), typeof(BuggyFactory), typeof(BuggyFactory2), typeof(TrackData), typeof(WebSceneLoader), typeof(ParsePath) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType) f.SetValue(null, null);
		BoostManager._boostValue = 0f;
		RaceTimeTrial._lapCount = 3;
		Levels.RegisterAll();
		Console.SetOut(Output);
	}

	public virtual void Dispose() { Console.SetOut(_console); CultureInfo.CurrentCulture = _culture; }

	// What a player types in the host (level NAME, click FIELD, mouse down X Y, frames N...).
	protected static void Do(params string[] commands) { foreach (string c in commands) Host.Command(c); }

	// The first live component of type T.
	protected static T Live<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
}
