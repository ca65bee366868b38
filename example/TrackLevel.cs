// The player host: does the engine's part (levels as a scene would hold them) and no more.
// TrackLevel: the race tracks "desert", "jungle" and "city" (one builder, sized per level) and `raceChecker`.
// The loop is a flat rectangle driven clockwise (right turns), the buggy riding at y = 1 over a ground whose top is y = 0.
using UnityEngine;

public static class TrackLevel
{
	public static void Register()
	{
		EngineHost.RegisterLevel("desert", () => Track(25, 40, 1f, false));
		EngineHost.RegisterLevel("jungle", () => Track(35, 55, 1.2f, false));
		EngineHost.RegisterLevel("city", () => Track(45, 70, 1.5f, false));
		EngineHost.RegisterLevel("raceChecker", () => Track(25, 40, 1f, true));
	}

	// Corners of the loop, in driving order from the start side (x = -a, heading +z).
	static Vector3[] _c;

	// The point at fraction f of side s, and the heading of that side.
	static Vector3 At(int s, float f) { return Vector3.Lerp(_c[s], _c[(s + 1) % 4], f); }
	static Quaternion Heading(int s) { return Quaternion.Euler(0f, 90f * s, 0f); }

	static GameObject Place(GameObject go, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.transform.localScale = scale;
		return go;
	}

	// A box across the track (24 wide) at fraction f of side s: a trigger zone, or a solid one.
	static GameObject Zone(string name, int s, float f, Vector3 size, bool solid)
	{
		GameObject z = Place(Scene.Box(name), At(s, f) + Vector3.up * (size.y / 2f - 1f), Heading(s), size);
		z.AddComponent<BoxCollider>().isTrigger = !solid;
		return z;
	}

	static GameObject Particles(string name) { return Scene.Prefab("track " + name, () => Scene.Obj(name, null, typeof(ParticleSystem))); }

	// Local position curves through the keys (evenly timed over length), and events (time, method).
	static Animation Anim(GameObject go, string name, float length, Vector3[] keys, params object[] events)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		for (int axis = 0; axis < 3; axis++)
		{
			Keyframe[] k = new Keyframe[keys.Length];
			for (int i = 0; i < keys.Length; i++) k[i] = new Keyframe(length * i / (keys.Length - 1), keys[i][axis]);
			clip.SetCurve("", typeof(Transform), "localPosition." + "xyz"[axis], new AnimationCurve(k));
		}
		for (int i = 0; i < events.Length; i += 2)
			clip.AddEvent(new AnimationEvent { time = (float)events[i], functionName = (string)events[i + 1] });
		Animation anim = go.AddComponent<Animation>();
		anim.clip = clip;
		return anim;
	}

	// Buggy prefab n: body "Buggy" with its accessories, four wheels (colliders and meshes apart), camera target, blob shadow.
	static GameObject BuggyPrefab(int n)
	{
		return Scene.Prefab("track buggy" + n, () =>
		{
			GameObject root = Scene.Obj("buggy" + n, null, typeof(Rigidbody));
			root.tag = "Player";
			root.rigidbody.mass = 1000f;
			Transform body = Scene.Box("Buggy", root.transform).transform;
			for (int i = 1; i <= 3; i++)
				Place(Scene.Box("accessory" + i, body), new Vector3(0f, 0.6f, 0.3f * i - 0.6f), Quaternion.identity, Vector3.one * 0.3f);
			Scene.Obj("model" + n, body);
			root.AddComponent<MeshCollider>().sharedMesh = body.GetComponent<MeshFilter>().sharedMesh;
			WheelCollider[] wheels = new WheelCollider[4];
			Transform[] meshes = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				string w = (i < 2 ? "F" : "B") + (i % 2 == 0 ? "L" : "R");
				Vector3 p = new Vector3(i % 2 == 0 ? -0.6f : 0.6f, -0.5f, i < 2 ? 0.7f : -0.7f);
				wheels[i] = Scene.Add<WheelCollider>(Scene.Obj("wheel" + w, root.transform), "radius", 0.6f);
				wheels[i].transform.localPosition = p;
				meshes[i] = Place(Scene.Box("wheelMesh" + w, root.transform), p, Quaternion.identity, new Vector3(0.3f, 1f, 1f)).transform;
			}
			SoundController sound = root.AddComponent<SoundController>();
			foreach (string clip in new[] { "_crash", "_boost", "_decompte321", "_checkPointOk", "_checkPointFailed" })
				Scene.Set(sound, clip, new AudioClip { name = clip });
			Scene.Add<Car>(root, "sound", sound, "_wheels", wheels, "_wheelGraphics", meshes);
			Scene.Add<Buggy>(root, "_distanceMax", 25, "_distanceMin", 12);
			root.AddComponent<CrashController>();
			Scene.Obj("targetCam", root.transform).transform.localPosition = Vector3.up;
			Scene.Obj("BlobShadow", root.transform, typeof(BlobShadowController));
			// Far below the play area, as BuggyFactory2 keeps its ghost holder: a copy made without a pose (GetGhost, in a fixed
			// step) starts there and touches nothing before its Start runs (physics messages reach it before, as in Unity).
			root.transform.position = Vector3.up * -1000f;
			return root;
		});
	}

	static void Track(float a, float b, float drag, bool checker)
	{
		_c = new[] { new Vector3(-a, 1f, -b), new Vector3(-a, 1f, b), new Vector3(a, 1f, b), new Vector3(a, 1f, -b) };
		GameObject ground = Place(Scene.Box("Ground"), Vector3.down * 0.5f, Quaternion.identity, new Vector3(2f * a + 80f, 1f, 2f * b + 80f));
		ground.AddComponent<BoxCollider>();
		ground.layer = 8;
		GameObject cam = Place(Scene.Camera(), new Vector3(-a, 4f, -b), Quaternion.identity, Vector3.one);
		Scene.Add<BuggyCameraFollow>(cam, "_maxDistance", 10f, "_positionOffset", new Vector3(0f, 3f, -7f), "_targetOffset", new Vector3(0f, 0f, 4f));

		// The buggy: three models, the start a little before checkpoint 0.
		GameObject start = Place(Scene.Obj("StartPoint"), At(0, 12.3f / (2f * b)), Heading(0), Vector3.one);
		Buggydata data = new Buggydata();
		data._prefabBuggy = new[] { BuggyPrefab(1), BuggyPrefab(2), BuggyPrefab(3) };
		data._startingPoint = start.transform;
		Scene.Add<BuggySetup>(Scene.Obj("BuggySetup"), "_data", data);

		// One checkpoint on each side (checkpoint 0 a little past the start, the others mid-way), off the path's sample points.
		GameObject manager = Scene.Obj("CheckPointManager");
		manager.tag = "CheckPoint";
		float[] f = { 23.3f / (2f * b), (a + 0.7f) / (2f * a), (b - 0.7f) / (2f * b), (a + 0.7f) / (2f * a) };
		CheckPoint[] checkpoints = new CheckPoint[4];
		for (int s = 0; s < 4; s++)
		{
			GameObject cp = Place(Scene.Obj("CheckPoint" + s, manager.transform, typeof(CheckPoint)), At(s, f[s]), Heading(s), Vector3.one);
			Scene.Add<BoxCollider>(cp, "isTrigger", true, "size", new Vector3(24f, 6f, 3f));
			checkpoints[s] = cp.GetComponent<CheckPoint>();
		}
		Scene.Add<CheckPointManager>(manager, "_listCheckPoint", checkpoints);

		// The path: waypoint_1..16 round the loop, the track animation that PrecalculatePath records with A.
		GameObject way = Scene.Obj("Waypoint");
		way.tag = "Waypoint";
		WaypointsFromAnim fromAnim = Scene.Add<WaypointsFromAnim>(way, "_data", new WaypointsFromAnimData());
		Transform parent = Scene.Obj("Waypoints").transform;
		for (int i = 0; i < 16; i++) Place(Scene.Obj("waypoint_" + (i + 1), parent), At(i / 4, (i % 4) / 4f), Heading(i / 4), Vector3.one);
		GameObject waypointPrefab = Scene.Prefab("track waypoint", () => Scene.Obj("waypoint"));
		Animation trackAnim = Anim(way, "track", 2f * (a + b) / 5f, new[] { _c[0], _c[1], _c[2], _c[3], _c[0] });
		Scene.Add<PrecalculatePath>(way, "_anim", trackAnim, "_objectBase", waypointPrefab.transform, "_waypointFromAnim", fromAnim, "_objectWaypointsParent", parent);

		// Boost pickups on the far sides.
		GameObject boosts = Scene.Obj("BoostManager", null, typeof(BoostManager));
		for (int s = 1; s < 4; s++)
		{
			GameObject pickup = Place(Scene.Obj("Boost" + s, boosts.transform), At(s, 0.35f), Heading(s), Vector3.one);
			Scene.Add<BoxCollider>(pickup, "isTrigger", true, "size", Vector3.one * 4f);
			Scene.Add<Boost>(pickup, "_boostValue", 0.35f);
			Scene.Box("Mesh", pickup.transform).AddComponent<Rotate>();
		}

		// One zone of each kind, and the effects they and the buggy show.
		BuggyDustFX dustFX = Scene.Add<BuggyDustFX>(Scene.Obj("BuggyDustFX"), "_particlePrefab", Particles("Dust"), "_minSpeed", 3f, "_offset", new Vector3(0f, -0.5f, -1.5f));
		Scene.Add<DustToggle>(Zone("Sand", 0, 0.5f, new Vector3(24f, 6f, 2f * b), false), "_dustFX", dustFX);
		GameObject mud = Zone("Mud", 2, 0.6f, new Vector3(24f, 6f, 6f), false);
		mud.AddComponent<TriggerSlowDownRigidBody>();
		Scene.Add<TriggerParticle>(mud, "_particlePrefab", Particles("Splash"));
		Zone("Ice", 1, 0.75f, new Vector3(24f, 6f, 8f), false).AddComponent<TriggerDriftCar>();
		GameObject ramp = Zone("Ramp", 3, 0.25f, new Vector3(24f, 1f, 6f), true);
		ramp.AddComponent<TriggerBoostTremplins>();
		Scene.Add<ColliderParticle>(ramp, "_particlePrefab", Particles("Sparks"));
		GameObject pit = Zone("Pit", 0, 0.5f, new Vector3(6f, 6f, 20f), false);
		pit.transform.position += Vector3.left * 16f;
		pit.AddComponent<TriggerRespawnBuggy>();
		Scene.Add<TrackSettings>(Scene.Obj("TrackSettings"), "_dragMultiplierXRoadFactor", drag);
		Scene.Obj("Skidmarks", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Skidmarks));
		GameObject water = Place(Scene.Box("Water"), Vector3.up * 0.01f, Quaternion.identity, new Vector3(2f * a - 30f, 0.02f, 2f * b - 30f));
		Material[] waterMaterial = { water.GetComponent<MeshRenderer>().sharedMaterial };
		Scene.Add<UVSlider>(water, "_materials", waterMaterial);
		Scene.Add<UVScaler>(water, "_materials", waterMaterial);
		Scene.Add<SetPosition>(Scene.Obj("Sky"), "_target", cam.transform);
		GameObject anchor = Scene.Obj("SplineAnchor");
		Scene.Add<AnchorToSpline>(anchor, "_waypoint", fromAnim);
		GameObject front = Scene.Obj("FrontCamera", null, typeof(Camera));
		front.GetComponent<Camera>().enabled = false;
		Scene.Add<BuggyCameraFront>(front, "_position", anchor.transform);
		Place(Scene.Obj("StartLine", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(MshQuad)), At(0, f[0]), Heading(0), new Vector3(12f, 1f, 1f));

		// The minimap (far from the track) and the view that shows it.
		GameObject map = Place(Scene.Box("Minimap"), new Vector3(500f, 0f, 0f), Quaternion.identity, Vector3.one);
		Scene.Add<Minimap>(map, "_reticle", Scene.Box("Reticle", map.transform), "_scaleWorld", 10f, "_scaleReticle", 2f, "_updateCountBySecond", 10f);
		MinimapActivator activator = Scene.Add<MinimapActivator>(Scene.Obj("MinimapActivator"), "_rtt", Scene.Box("MinimapView"), "_relativeOffset", new Vector2(-0.1f, 0f));

		// Path files: ParsePath and a Waypoints reading the `path` resource.
		Scene.Obj("ParsePath", null, typeof(ParsePath));
		WaypointsData pathData = new WaypointsData();
		pathData._filename = "path";
		Scene.Add<Waypoints>(Scene.Obj("PathWaypoints"), "_data", pathData);

		if (checker)
		{
			GameObject screen = Scene.Obj("RaceChecker");
			GuiRaceChecker check = screen.AddComponent<GuiRaceChecker>();
			Scene.Widget<GuiWidget>(screen, "_background", Scene.LabelPrefab("_background"));
			Scene.Widget<WidgetBar>(screen, "_loadingBar", Scene.BarPrefab("LoadingBar"));
			Scene.Add<RaceChecker>(screen, "_gui", check, "_ghostPlayer", Scene.Add<GhostPlayer>(screen, "_buggySetup", new GhostBuggySetup()));
			return;
		}

		// The race: its screen and widgets, the fades, the intro camera, the ghost recorder and player.
		GameObject g = Scene.Obj("GuiTimeTrial");
		GuiTimeTrial gui = g.AddComponent<GuiTimeTrial>();
		foreach (string label in new[] { "_countDownWidget", "_chronoWidget", "_chronoWidgetRace", "_chronoWidgetBest", "_speedWidget", "_chronoEndWidget" })
			Scene.Widget<WidgetLabel>(g, label, Scene.LabelPrefab(label));
		Scene.Widget<WidgetLabel>(g, "_tourWidget", Scene.LabelPrefab("_tourWidget", "", "Tour", "12"));
		foreach (string button in new[] { "Pause", "Resume", "Retry", "ReverseCar", "Respawn", "Home" })
			Scene.Widget<WidgetButton>(g, "_btn" + button, Scene.ButtonPrefab(button));
		Scene.Widget<WidgetBar>(g, "_boostBar", Scene.BarPrefab("BoostBar"));
		Scene.Widget<GuiWidget>(g, "_warningWidget", Scene.LabelPrefab("_warningWidget", "Warning"));
		Scene.Widget<GuiWidget>(g, "_sensWidget", Scene.LabelPrefab("_sensWidget", "Wrong way"));
		Scene.Widget<GuiWidget>(g, "_BackgroundInGameWidget", Scene.LabelPrefab("_BackgroundInGameWidget"));

		FadeScreen[] fades = new FadeScreen[2];
		for (int i = 0; i < 2; i++)
			fades[i] = Scene.Add<FadeScreen>(Scene.Box(i == 0 ? "FadeOpaque" : "FadeTransparent", cam.transform), "_color", new Color(0f, 0f, 0f, 1f - 0.5f * i));

		// The intro flies from behind the start down to it; the fade closes before the end.
		GameObject intro = Scene.Obj("IntroCamera");
		Transform camParent = Scene.Obj("CamParent", intro.transform).transform;
		Anim(intro, "intro", 3f, new[] { _c[0] + new Vector3(-30f, 20f, -30f), start.transform.position + new Vector3(0f, 3f, -7f) }, 2.5f, "OnFadeOut", 3f, "OnEnd");
		PreRaceCamera camIntro = Scene.Add<PreRaceCamera>(intro, "_camParent", camParent);

		GameObject race = Scene.Obj("RaceTimeTrial");
		GhostRecorder recorder = Scene.Add<GhostRecorder>(race, "_samplingRate", 10, "_buggySetup", new GhostBuggySetup());
		GhostPlayer ghostPlayer = Scene.Add<GhostPlayer>(race, "_buggySetup", new GhostBuggySetup());
		Scene.Add<RaceTimeTrial>(race, "_gui", gui, "_ghostRecorder", recorder, "_ghostPlayer", ghostPlayer, "_fadeOpaque", fades[0],
			"_fadeTransparent", fades[1], "_camIntro", camIntro, "_startingPoint", start.transform, "_minimap", activator);
	}
}
