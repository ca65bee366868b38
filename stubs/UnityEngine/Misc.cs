// Stand-in for the Unity engine (UnityEngine): Debug, Random, LayerMask and the script attributes.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Out.WriteLine(message); }
		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	// Seeded, so runs repeat.
	public sealed class Random
	{
		internal static System.Random _r = new System.Random(1);

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = 2 * _r.NextDouble() - 1, a = 2 * Math.PI * _r.NextDouble(), s = Math.Sqrt(1 - z * z);
				return new Vector3((float)(s * Math.Cos(a)), (float)(s * Math.Sin(a)), (float)z);
			}
		}
	}

	public struct LayerMask
	{
		int _mask;
		public int value { get { return _mask; } }
		public static implicit operator LayerMask(int mask) { return new LayerMask { _mask = mask }; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	// AddComponent adds the required component first when the object has none.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type _type;
		public RequireComponent(Type requiredComponent) { _type = requiredComponent; }
	}
}
