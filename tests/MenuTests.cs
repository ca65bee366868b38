// The menu screens, the loader and the project tools, played through the host's levels.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : HostTest
{
	static GuiScreen Gui() { return Live<GuiScreen>(); }
	static T Widget<T>(string field) where T : GuiWidget { return (T)Scene.Get(Gui(), field); }

	// The turntable's model shown and its accessories shown, e.g. "buggy2 101".
	static string Shown()
	{
		Transform table = ((Component)Live<BuggyRotate>() ?? Live<BuggyRotateAccessoire>()).transform;
		foreach (Transform m in table)
			if (m.gameObject.active)
				return m.name + " " + string.Concat(Enumerable.Range(1, 3).Select(i => m.FindChild("Buggy/accessory" + i).gameObject.active ? "1" : "0"));
		return null;
	}

	static string Kept() { return GameManager.Buggy + " " + (GameManager.Accessory1 ? 1 : 0) + (GameManager.Accessory2 ? 1 : 0) + (GameManager.Accessory3 ? 1 : 0); }

	// A tap first (as on a button), then one swipe.
	static void Swipe(int dx)
	{
		Do("mouse down 100 100", "frames 1", "mouse up 100 100", "frames 1", "mouse down 640 360", "frames 1", "mouse drag " + (640 + dx / 2) + " 360", "frames 1", "mouse drag " + (640 + dx) + " 360", "frames 1",
			"mouse up " + (640 + dx) + " 360", "seconds 1");
	}

	// Every button that leaves a screen loads the next one.
	[Theory]
	[InlineData("1_intro", "_buttonPlay", "2_buggy")]
	[InlineData("1bis_lien", "_buttonPlay", "2_buggy")]
	[InlineData("2_buggy", "_buttonOK", "2bis_accessoire")]
	[InlineData("2_buggy", "_buttonBack", "1bis_lien")]
	[InlineData("2bis_accessoire", "_buttonOK", "3_race")]
	[InlineData("2bis_accessoire", "_buttonBack", "2_buggy")]
	[InlineData("3_race", "_buttonOK", "4_instruction")]
	[InlineData("3_race", "_buttonBack", "2bis_accessoire")]
	[InlineData("4_instruction", "_buttonPlay", "loaderIOS")]
	[InlineData("4_instruction", "_buttonBack", "3_race")]
	public void ButtonsLoadTheNextScreen(string level, string button, string next)
	{
		Do("level " + level, "click " + button, "frames 1");
		Assert.Equal(next, Application.loadedLevelName);
	}

	// Each screen's banner marks its own tab, and only it.
	[Theory]
	[InlineData("1bis_lien", "ButtonHome")]
	[InlineData("2_buggy", "ButtonBuggy")]
	[InlineData("2bis_accessoire", "ButtonAccessoire")]
	[InlineData("3_race", "ButtonRace")]
	[InlineData("4_instruction", "ButtonInstruction")]
	public void BannerMarksTheScreen(string level, string tab)
	{
		Do("level " + level);
		UICheckbox[] tabs = Widget<WidgetMenuBanniere>("_banniere").GetGameObject().GetComponentsInChildren<UICheckbox>();
		Assert.Equal(5, tabs.Length);
		Assert.Equal(new[] { tab }, tabs.Where(c => c.isChecked).Select(c => c.name));
	}

	// Next and Prev slide the turntable out and back with another model; the arrows pulse.
	[Fact]
	public void BuggyChoiceSlidesThroughTheModels()
	{
		Do("level 2_buggy", "frames 5");
		Assert.Equal("buggy1 000", Shown());
		Assert.True(Widget<WidgetButton>("_buttonNext").GetParent().localScale.x > 1f);
		Do("click _buttonNext", "frames 3");
		Assert.True(Live<BuggyRotate>().transform.position.x < 0f);
		Do("seconds 1");
		Assert.Equal(0f, Live<BuggyRotate>().transform.position.x);
		Assert.Equal("buggy2 000", Shown());
		Do("click _buttonPrev", "seconds 1", "click _buttonPrev", "seconds 1");
		Assert.Equal("buggy3 000", Shown());
		Assert.Equal("BUGGY3 000", Kept());
	}

	// On the chosen model, Next steps through the eight accessory combinations and wraps; Prev wraps back.
	[Fact]
	public void AccessoryChoiceStepsThroughTheEightCombinations()
	{
		Do("level 2_buggy", "click _buttonNext", "seconds 1", "click _buttonOK", "frames 1", "frames 1");
		Assert.Equal("buggy2 000", Shown());
		foreach (string combination in new[] { "100", "010", "001", "110", "101", "011", "111", "000" })
		{
			Do("click _buttonNext", "frames 1");
			Assert.Equal("buggy2 " + combination, Shown());
			Assert.Equal("BUGGY2 " + combination, Kept());
		}
		Do("click _buttonPrev", "frames 1");
		Assert.Equal("BUGGY2 111", Kept());
	}

	// A swipe, however many frames it lasts, gives one step: left to the next, right to the previous; the first touch swipes as the mouse.
	[Theory]
	[InlineData("2_buggy", -200, "buggy2 000")]
	[InlineData("2_buggy", 200, "buggy3 000")]
	[InlineData("2bis_accessoire", -200, "buggy1 100")]
	[InlineData("2bis_accessoire", 200, "buggy1 111")]
	[InlineData("2_buggy", -200, "buggy2 000", true)]
	public void SwipeGivesOneStep(string level, int dx, string shown, bool touches = false)
	{
		Do("level " + level);
		if (touches) Do("touch 640 360", "frames 1", "touch " + (640 + dx / 2) + " 360", "frames 1", "touch " + (640 + dx) + " 360", "frames 1", "release", "seconds 1");
		else Swipe(dx);
		Assert.Equal(shown, Shown());
	}

	// The screen opens with Jungle checked; a track button keeps its track and leaves only its own checkbox checked.
	[Fact]
	public void TrackChoiceChecksOneTrack()
	{
		Func<string[]> ticked = () => new[] { "Desert", "Jungle", "City" }.Where(b => Widget<WidgetButton>("_button" + b).checkbox.isChecked).ToArray();
		Do("level 3_race", "frames 1");
		Assert.Equal(new[] { "Jungle" }, ticked());
		foreach (GuiRace.RACE track in new[] { GuiRace.RACE.DESERT, GuiRace.RACE.CITY, GuiRace.RACE.JUNGLE })
		{
			string name = track.ToString().Substring(0, 1) + track.ToString().Substring(1).ToLower();
			Do("click _button" + name);
			Assert.Equal(track, GameManager.Track);
			Assert.Equal(new[] { name }, ticked());
		}
	}

	// The loader loads the chosen track while its bar follows the progress.
	[Fact]
	public void LoaderLoadsTheChosenTrackWithTheBar()
	{
		GameManager.Track = GuiRace.RACE.CITY;
		Do("level loaderIOS");
		WidgetBar bar = Widget<WidgetBar>("_loadingBar");
		float last = 0f;
		int rises = 0;
		for (int i = 0; i < 600 && Application.loadedLevelName == "loaderIOS"; i++)
		{
			Assert.True(bar._progress >= last);
			if (bar._progress > last) rises++;
			last = bar._progress;
			EngineHost.Frame();
		}
		Assert.Equal("city", Application.loadedLevelName);
		Assert.True(rises > 1);
	}

	// PlatformSettings picks mobile on the default dual-core 1 GB device, mobileLow on a single-core 256 MB one, and sets the textures for it.
	[Theory]
	[InlineData(false, "mobile", 0.5f)]
	[InlineData(true, "mobileLow", 1f)]
	public void PlatformSettingsPicksTheQualityLevel(bool lowEnd, string name, float mipMapBias)
	{
		if (lowEnd) { EngineHost.ProcessorCount = 1; EngineHost.GraphicsMemorySize = 256; }
		Texture texture = new Texture { filterMode = FilterMode.Trilinear };
		Do("level 1_intro");
		Assert.Equal(name, Live<PlatformSettings>().QualityName);
		Assert.Equal(Array.IndexOf(QualitySettings.names, name), QualitySettings.GetQualityLevel());
		Assert.Equal((0, FilterMode.Bilinear, mipMapBias), (texture.anisoLevel, texture.filterMode, texture.mipMapBias));
	}

	// SetupProjectDirectory makes its folders under dataPath; uv2Manager saves meshes' second UVs and loads them back,
	// each its own when two objects share a name.
	[Fact]
	public void ProjectToolsMakeFoldersAndKeepSecondUVs()
	{
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "buggy-tools-" + Guid.NewGuid().ToString("N"));
		Vector2[] saved = Enumerable.Range(0, 8).Select(i => new Vector2(i, 2 * i)).ToArray(), other = saved.Reverse().ToArray();
		uv2Manager.ACTION action = uv2Manager.ACTION.SAVE;
		Mesh mesh = null;
		EngineHost.RegisterLevel("tools", () =>
		{
			Scene.Add<setupProjectDirectory>(Scene.Obj("Setup"), "_directoryList", new[] { "Resources/uv2" });
			GameObject rock = Scene.Box("rock"), rock2 = Scene.Box("rock");
			rock.GetComponent<MeshFilter>().mesh.uv2 = action == uv2Manager.ACTION.SAVE ? saved : new Vector2[8];
			rock2.GetComponent<MeshFilter>().mesh.uv2 = action == uv2Manager.ACTION.SAVE ? other : new Vector2[8];
			Scene.Add<uv2Manager>(Scene.Obj("uv2"), "_objList", new[] { rock, rock2 }, "_action", action);
		});
		try
		{
			Do("level tools");
			Assert.True(File.Exists(Path.Combine(EngineHost.DataPath, "Resources/uv2/tools_uv2_rock.xml")));
			action = uv2Manager.ACTION.LOAD;
			Do("level tools");
			Assert.Equal(new[] { saved, other }, UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)).Cast<MeshFilter>().Select(m => m.sharedMesh.uv2));
		}
		finally { Directory.Delete(EngineHost.DataPath, true); }
	}

	// The GestureListener of "2_buggy" prints taps, long presses and slides; a long press is no tap when it ends.
	[Fact]
	public void GestureListenerPrintsGestures()
	{
		Do("level 2_buggy", "mouse down 100 100", "frames 1", "mouse up 100 100", "frames 1");
		Do("mouse down 100 100", "seconds 1.1", "mouse drag 300 100", "frames 1", "mouse up 300 100", "frames 1");
		Do("mouse down 500 500", "seconds 1.1", "mouse up 500 500", "frames 1");
		string log = Output.ToString();
		Assert.Contains("OnTap (100", log);
		Assert.Contains("OnLongPress (100", log);
		Assert.Contains("OnSlide (-200", log);
		Assert.Contains("OnLongPress (500", log);
		Assert.DoesNotContain("OnTap (500", log);
	}

	// BuggyFactory builds the chosen model at the starting point with its accessory preset.
	[Theory]
	[InlineData("SIMPLE", false, false)]
	[InlineData("AILERONS", false, true)]
	[InlineData("PHARES", true, false)]
	[InlineData("TOUT", true, true)]
	public void BuggyFactoryBuildsThePreset(string preset, bool accessory1, bool accessory2)
	{
		EngineHost.RegisterLevel("factory", () =>
		{
			GameObject[] models = Enumerable.Range(1, 3).Select(i => EngineHost.BuildPrefab(() =>
			{
				GameObject m = MenuLevels.Model("buggy" + i, null);
				m.rigidbody.mass = i;
				return m;
			})).ToArray();
			GameObject start = Scene.Obj("Start");
			start.transform.position = new Vector3(5f, 0f, 3f);
			Scene.Add<BuggyFactory>(Scene.Obj("Factory"), "_prefabBuggy", models, "_startingPoint", start.transform, "_buggy", "BUGGY2", "_accessory", preset);
		});
		Do("level factory");
		GameObject buggy = BuggyFactory.GetBuggy();
		Assert.Equal("BuggyGameObject", buggy.name);
		Assert.Equal(2f, buggy.rigidbody.mass);
		Assert.Equal(new Vector3(5f, 0f, 3f), buggy.transform.position);
		Assert.Equal(new[] { accessory1, accessory2 }, new[] { 1, 2 }.Select(i => buggy.transform.FindChild("Buggy/accessory" + i).gameObject.active));
	}
}
