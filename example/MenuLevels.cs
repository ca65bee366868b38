// The player host: does the engine's part (levels as a scene would hold them) and no more.
// MenuLevels: the menu screens, from the intro to the track loader.
using UnityEngine;

public static class MenuLevels
{
	public static void Register()
	{
		EngineHost.RegisterLevel("1_intro", Intro);
		EngineHost.RegisterLevel("1bis_lien", Lien);
		// Only the buggy turntable gets a GestureListener. The accessory turntable on the next
		// line passes false, so it has just the GestureManager and its input manager.
		EngineHost.RegisterLevel("2_buggy", () => Turntable<GuiBuggy, BuggyRotate, InterfaceBuggy>(true));
		EngineHost.RegisterLevel("2bis_accessoire", () => Turntable<GuiAccessoire, BuggyRotateAccessoire, InterfaceAccessoire>(false));
		EngineHost.RegisterLevel("3_race", Race);
		EngineHost.RegisterLevel("4_instruction", Instruction);
		EngineHost.RegisterLevel("loaderIOS", Loader);
	}

	// A screen object with its GuiScreen and one WidgetButton per name, in the field _buttonNAME.
	static T Gui<T>(params string[] buttons) where T : GuiScreen
	{
		// The object is named after the screen type. The GuiScreen is added before any widget,
		// because Scene.Widget finds it with GetComponent to fill its _button fields.
		GameObject go = Scene.Obj(typeof(T).Name);
		T gui = go.AddComponent<T>();
		foreach (string b in buttons)
			Scene.Widget<WidgetButton>(go, "_button" + b, Scene.ButtonPrefab(b, b == "Desert" || b == "Jungle" || b == "City"));
		return gui;
	}

	static void Text(GuiScreen gui, string field, string text) { Scene.Widget<GuiWidget>(gui.gameObject, field, Scene.LabelPrefab(field, text)); }
	static void Banner(GuiScreen gui) { Scene.Widget<WidgetMenuBanniere>(gui.gameObject, "_banniere", Scene.BannerPrefab()); }

	static void Intro()
	{
		Scene.Camera();
		GuiIntro gui = Gui<GuiIntro>("Play");
		Text(gui, "_Title", "Buggy Race");
		Scene.Add<InterfaceIntro>(gui.gameObject, "_gui", gui);
		QualitySettings.names = new[] { "mobileLow", "mobile" };
		Scene.Obj("PlatformSettings", null, typeof(PlatformSettings));
	}

	static void Lien()
	{
		GuiLien gui = Gui<GuiLien>("Play");
		Text(gui, "_Title", "Buggy Race");
		Text(gui, "_lien", "www.buggy-race.com");
		Banner(gui);
		Scene.Add<InterfaceLien>(gui.gameObject, "_gui", gui);
	}

	// A buggy model as the turntables hold it: a body and its three accessories.
	public static GameObject Model(string name, Transform parent)
	{
		GameObject m = Scene.Obj(name, parent, typeof(Rigidbody));
		Transform body = Scene.Box("Buggy", m.transform).transform;
		// The names "Buggy" and "accessory1".."accessory3" must stay as they are: Host.Show looks
		// up "Buggy/accessoryN" under each turntable child.
		for (int i = 1; i <= 3; i++) Scene.Box("accessory" + i, body);
		return m;
	}

	// "2_buggy" and "2bis_accessoire": the choice screen, a turntable with three models, and swipes.
	static void Turntable<G, R, I>(bool gestureListener) where G : GuiScreen where R : MonoBehaviour where I : MonoBehaviour
	{
		G gui = Gui<G>("Prev", "Next", "OK", "Back");
		Banner(gui);
		GameObject table = Scene.Obj("Turntable");
		Buggydata data = new Buggydata();
		data._prefabBuggy = new GameObject[3];
		for (int i = 0; i < 3; i++) data._prefabBuggy[i] = Model("buggy" + (i + 1), table.transform);
		// R goes on the table object itself, so the three models are its transform's children;
		// Host.Show lists them from there.
		R rotate = Scene.Add<R>(table, "_data", data);
		GameObject gestures = Scene.Obj("GestureManager");
		GestureManager manager = gestures.AddComponent<GestureManager>();
		InputManagerInterfaceBuggy input = Scene.Add<InputManagerInterfaceBuggy>(gestures, "_gestureManager", manager);
		if (gestureListener) Scene.Add<GestureListener>(gestures, "gestureMgr", manager);
		// The interface is added last, once the screen, turntable and input manager it points to
		// all exist.
		Scene.Add<I>(gui.gameObject, "_gui", gui, "_buggy", rotate, "_inputManagerScript", input);
	}

	static void Race()
	{
		// This ticks the checkbox on the cached "Jungle" checkbox prefab. The Gui call below
		// reuses that prefab under the same key, so the Jungle button starts checked.
		Scene.ButtonPrefab("Jungle", true).GetComponentInChildren<UICheckbox>().isChecked = true;
		GuiRace gui = Gui<GuiRace>("Desert", "Jungle", "City", "OK", "Back");
		Banner(gui);
		Scene.Add<InterfaceRace>(gui.gameObject, "_gui", gui);
	}

	static void Instruction()
	{
		GuiInstruction gui = Gui<GuiInstruction>("Play", "Back");
		Text(gui, "_instruction", "Touch right or left to steer, two fingers to boost");
		Banner(gui);
		Scene.Add<InterfaceInstruction>(gui.gameObject, "_gui", gui);
	}

	static void Loader()
	{
		// With no button names, the screen gets no buttons, only the widgets added below.
		GuiLoaderIos gui = Gui<GuiLoaderIos>();
		Text(gui, "_title", "Loading");
		Scene.Widget<WidgetBar>(gui.gameObject, "_loadingBar", Scene.BarPrefab("LoadingBar"));
		Text(gui, "_buggyLoader", "");
		Scene.Add<loaderManager>(gui.gameObject, "_gui", gui);
	}
}
