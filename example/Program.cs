// The player host: does the engine's part (levels as a scene would hold them) and no more.
// Host: options, the first level, then typed commands on standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	const string Usage = "commands: level NAME | frames N | seconds S | click FIELD | press FIELD | touch X Y [X Y] | release | mouse down|drag|up X Y | key A|none | show | quit";

	public static int Main(string[] args)
	{
		string first = "1_intro";
		// Each option reads the next argument as its value. Any other argument is taken as the
		// first level, and the last one given wins.
		for (int i = 0; i < args.Length; i++)
			switch (args[i])
			{
				case "--platform":
					string p = args[++i];
					if (p != "editor" && p != "web" && p != "ios") { Console.Error.WriteLine("--platform editor|web|ios"); return 2; }
					EngineHost.IsEditor = p == "editor";
					// The editor plays the web-player build, so it reads the page address (--src) too.
					EngineHost.IsWebPlayer = p != "ios";
					break;
				case "--src": EngineHost.SrcValue = args[++i]; break;
				case "--data": EngineHost.DataPath = Path.GetFullPath(args[++i]); break;
				default: first = args[i]; break;
			}
		// Builders must be registered before the first level is loaded.
		Levels.RegisterAll();
		// The first level goes through Command like a typed line, so it is echoed and handled the
		// same way.
		Command("level " + first);
		string line;
		// The loop stops at the end of input or on "quit"; both exit with 0.
		while ((line = Console.ReadLine()) != null && Command(line)) { }
		return 0;
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// One typed command; false on quit.
	public static bool Command(string line)
	{
		// A null separator array splits on any whitespace, and empty entries are dropped, so runs
		// of spaces are harmless.
		string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with '#' are skipped without being echoed.
		if (a.Length == 0 || a[0].StartsWith("#")) return true;
		Console.WriteLine("> " + line.Trim());
		try { return Run(a); }
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine(Usage); }
		return true;
	}

	static bool Run(string[] a)
	{
		switch (a[0])
		{
			// After loading, one frame runs so the new level's objects get started.
			case "level": EngineHost.LoadNow(a[1]); EngineHost.Frame(); break;
			case "frames": EngineHost.Frames(int.Parse(a[1])); break;
			case "seconds": EngineHost.Seconds(F(a[1])); break;
			case "click": Send(a[1], "OnClick"); break;
			case "press": Send(a[1], "OnPress"); break;
			case "touch":
				EngineHost.Touches.Clear();
				// Coordinates are read in pairs and an unpaired trailing value is ignored. For
				// example, "touch 10 20 30" adds only (10, 20). Each touch command replaces the
				// whole set.
				for (int i = 1; i + 1 < a.Length; i += 2) EngineHost.Touches.Add(new Vector2(F(a[i]), F(a[i + 1])));
				break;
			case "release": EngineHost.Touches.Clear(); break;
			case "mouse":
				// "up" releases the mouse and "down" holds it. "drag" keeps the previous state
				// while moving the position.
				EngineHost.MouseHeld = a[1] != "up" && (a[1] == "down" || EngineHost.MouseHeld);
				EngineHost.MousePosition = new Vector3(F(a[2]), F(a[3]), 0f);
				break;
			case "key":
				EngineHost.Keys.Clear();
				// Key names are parsed case-insensitively. At most one key is held; "none" leaves
				// it empty.
				if (a[1] != "none") EngineHost.Keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				break;
			case "show": Show(); break;
			case "quit": return false;
			default: Console.WriteLine(Usage); break;
		}
		return true;
	}

	static IEnumerable<T> Live<T>() { return Object.FindObjectsOfType(typeof(T)).Cast<T>(); }

	// The widget a screen holds in FIELD, when it is shown.
	static GameObject Slide(GuiScreen s, string field)
	{
		// Only a public field is found. The result is null when the field is missing, is not a
		// GuiWidget, or its slide is absent or inactive.
		FieldInfo f = s.GetType().GetField(field);
		GuiWidget w = f == null ? null : f.GetValue(s) as GuiWidget;
		GameObject slide = w == null ? null : w.GetGameObject();
		return slide != null && slide.active ? slide : null;
	}

	// What NGUI does on a click or press: the message goes to the button's GameObject.
	static void Send(string field, string message)
	{
		// The first live screen showing a button in that field receives the message; the rest are
		// not tried.
		foreach (GuiScreen s in Live<GuiScreen>())
		{
			GameObject slide = Slide(s, field);
			UIButton b = slide == null ? null : slide.GetComponentInChildren<UIButton>();
			if (b == null) continue;
			// OnPress is sent with true, as for a press going down.
			if (message == "OnPress") b.gameObject.SendMessage(message, true);
			else b.gameObject.SendMessage(message);
			return;
		}
		Console.WriteLine("no button shown in " + field);
	}

	static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevelName);
		foreach (GuiScreen s in Live<GuiScreen>())
			foreach (FieldInfo f in s.GetType().GetFields())
			{
				// Only fields typed as GuiWidget or a subtype are reported, and only while their
				// slide is shown.
				GameObject slide = typeof(GuiWidget).IsAssignableFrom(f.FieldType) ? Slide(s, f.Name) : null;
				if (slide == null) continue;
				string text = string.Join(" ", slide.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => t != ""));
				foreach (UICheckbox c in slide.GetComponentsInChildren<UICheckbox>())
					text += " " + (c.name == "Checkbox" ? "" : c.name) + (c.isChecked ? "[x]" : "[ ]");
				WidgetBar bar = f.GetValue(s) as WidgetBar;
				// A progress of 0.42 prints as "42%".
				if (bar != null) text += " " + Mathf.RoundToInt(bar._progress * 100) + "%";
				Console.WriteLine("  " + f.Name + ": " + text.Trim());
			}
		// Each active child of each turntable is printed, with the accessories whose objects are
		// active.
		foreach (MonoBehaviour t in Live<BuggyRotate>().Concat<MonoBehaviour>(Live<BuggyRotateAccessoire>()))
			foreach (Transform m in t.transform)
				if (m.gameObject.active)
					Console.WriteLine("  turntable x " + t.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ": " + m.name + " "
						+ string.Join(" ", Enumerable.Range(1, 3).Where(i => m.FindChild("Buggy/accessory" + i).gameObject.active).Select(i => "accessory" + i)));
		// The kept buggy, accessories and track are printed only when GameManager.CheckData
		// returns true.
		if (GameManager.CheckData())
			Console.WriteLine("  kept: " + GameManager.Buggy + " accessories " + GameManager.Accessory1 + "/" + GameManager.Accessory2 + "/" + GameManager.Accessory3 + ", track " + GameManager.Track);
		Buggy buggy = Object.FindObjectOfType(typeof(Buggy)) as Buggy;
		// The buggy line appears only when a Buggy exists and has its _car set.
		if (buggy != null && buggy._car != null)
			Console.WriteLine("  buggy at " + buggy.transform.position + ", speed " + buggy.GetSpeed().ToString("0.0", CultureInfo.InvariantCulture) + " m/s");
	}
}
