// The player host: does the engine's part (levels as a scene would hold them) and no more.
// WebLevels: `web`, the web player's start (server init, buggy settings, track bundle download, then the track).
using UnityEngine;

public static class WebLevels
{
	public static void Register()
	{
		EngineHost.RegisterLevel("web", Web);
	}

	static void Web()
	{
		GameObject screen = Scene.Obj("GuiLoaderWeb");
		GuiLoaderWeb gui = screen.AddComponent<GuiLoaderWeb>();
		Scene.Widget<GuiWidget>(screen, "_title", Scene.LabelPrefab("_title", "Loading"));
		Scene.Widget<WidgetBar>(screen, "_loadingBar", Scene.BarPrefab("LoadingBar"));
		WebSceneData data = new WebSceneData();
		data._buildVersion = 1;
		Scene.Add<WebInit>(Scene.Obj("WebInit"), "_gui", gui, "_sceneData", data);
	}
}
