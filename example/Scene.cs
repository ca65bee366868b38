// The player host: does the engine's part (levels as a scene would hold them) and no more.
// Scene: what a scene file and its prefabs would hold, built in code (objects, field values, UI widget prefabs).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

	static FieldInfo Field(object target, string field)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Flags);
			if (f != null) return f;
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	// A field as the inspector would set it: public or private, declared here or in a base type (enums by name or number).
	public static void Set(object target, string field, object value)
	{
		FieldInfo f = Field(target, field);
		if (f.FieldType.IsEnum && !(value is Enum)) value = Enum.Parse(f.FieldType, value.ToString());
		f.SetValue(target, value);
	}
	public static object Get(object target, string field) { return Field(target, field).GetValue(target); }

	// A new object under parent (local pose zero), carrying the given components.
	public static GameObject Obj(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.layer = parent.gameObject.layer;
		}
		foreach (Type c in components) go.AddComponent(c);
		return go;
	}

	// Adds T to go and sets its fields from name/value pairs: Add<InterfaceIntro>(go, "_gui", gui).
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		T c = go.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
		return c;
	}

	// The enabled main camera of a level.
	public static GameObject Camera()
	{
		GameObject go = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
		go.tag = "MainCamera";
		return go;
	}

	// Blank placeholder: a unit box mesh with a plain material.
	public static GameObject Box(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		Mesh m = new Mesh();
		m.name = "box";
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, (i >> 2) - 0.5f);
		m.vertices = v;
		m.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		go.AddComponent<MeshFilter>().mesh = m;
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		return go;
	}

	// A prefab built once per key (built again after EngineHost.Reset destroyed it).
	public static GameObject Prefab(string key, Func<GameObject> build)
	{
		GameObject go;
		if (!_prefabs.TryGetValue(key, out go) || go == null) _prefabs[key] = go = EngineHost.BuildPrefab(build);
		return go;
	}

	static UILabel Label(Transform parent, string name, string text)
	{
		UILabel l = Obj(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// Widget slides (GuiWidget._slidePrefab). A button: UIButton with its label and, for a choice, a UICheckbox.
	public static GameObject ButtonPrefab(string name, bool checkbox = false)
	{
		return Prefab("button " + name + checkbox, () =>
		{
			GameObject root = Obj(name), b = Obj("Button", root.transform, typeof(UIButton));
			Label(b.transform, "Label", name);
			Obj("Background", b.transform, typeof(UISlicedSprite));
			if (checkbox) Obj("Checkbox", b.transform, typeof(UICheckbox));
			return root;
		});
	}

	// A label on its background (WidgetLabel), with more labels named as given (WidgetLabel.setText).
	public static GameObject LabelPrefab(string name, string text = "", params string[] labels)
	{
		return Prefab("label " + name + text + string.Join(",", labels), () =>
		{
			GameObject root = Obj(name);
			Label(root.transform, "Label", text);
			Obj("Background", root.transform, typeof(UISlicedSprite));
			foreach (string l in labels) Label(root.transform, l, "");
			return root;
		});
	}

	// A progress bar (WidgetBar): a slider with its thumb and a filled sprite.
	public static GameObject BarPrefab(string name)
	{
		return Prefab("bar " + name, () =>
		{
			GameObject root = Obj(name), slider = Obj("Slider", root.transform);
			slider.AddComponent<UISlider>().thumb = Obj("Thumb", slider.transform, typeof(UISlicedSprite)).transform;
			Obj("Bar", root.transform, typeof(UIFilledSprite));
			return root;
		});
	}

	// The menu banner (WidgetMenuBanniere): one checkbox per menu screen, keyed by name.
	public static GameObject BannerPrefab()
	{
		return Prefab("banner", () =>
		{
			GameObject root = Obj("Banniere"), row = Obj("Buttons", root.transform);
			foreach (string n in new[] { "ButtonHome", "ButtonBuggy", "ButtonAccessoire", "ButtonRace", "ButtonInstruction" })
				Obj(n, row.transform, typeof(UICheckbox));
			return root;
		});
	}

	// Adds widget T to the screen's object, with its slide prefab, and puts it in the screen's field.
	// The GuiScreen must already be on screen (the widget subscribes to it when enabled).
	public static T Widget<T>(GameObject screen, string field, GameObject prefab) where T : GuiWidget
	{
		T w = screen.AddComponent<T>();
		w._slidePrefab = prefab;
		Set(screen.GetComponent<GuiScreen>(), field, w);
		return w;
	}
}
