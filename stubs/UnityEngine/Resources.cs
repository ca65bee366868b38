// Stand-in for the Unity engine (UnityEngine): Resources (text files under dataPath/Resources, objects in memory) and TextAsset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Resources
	{
		// dataPath/Resources/path.* as a TextAsset; null when there is none.
		public static Object Load(string path)
		{
			string dir = Path.Combine(Application.dataPath ?? "", "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		// Every object of the type, prefabs and inactive ones included, in an array of that element type.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			Object[] found = EngineHost._all.Where(o => !o._destroyed && type.IsInstanceOfType(o)).ToArray();
			var r = (Object[])Array.CreateInstance(type, found.Length);
			Array.Copy(found, r, found.Length);
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}
}
