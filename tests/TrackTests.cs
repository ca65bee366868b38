// The race on the tracks, played by touches through the host's track levels, then the rules they rest on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TrackTests : HostTest
{
	static GuiWidget W(string field) { return (GuiWidget)Scene.Get(Live<GuiTimeTrial>(), field); }
	static bool Shown(string field) { return W(field).GetGameObject().active; }
	// What a widget shows, e.g. "1/3 1/1" for the lap widget.
	static string Text(string field) { return string.Join(" ", W(field).GetGameObject().GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => t != "")); }
	static Transform Car { get { return BuggyFactory2._buggy.transform; } }
	static float Speed { get { return Car.rigidbody.velocity.magnitude; } }
	static Transform Checkpoint(int i) { return Live<CheckPointManager>()._listCheckPoint[i].transform; }
	// The buggy's sound source that plays the clip of SoundController's field, e.g. "_boost".
	static AudioSource Sound(string clip) { return Car.GetComponentsInChildren<AudioSource>().First(a => a.clip == (AudioClip)Scene.Get(Car.GetComponent<SoundController>(), clip)); }
	static T Named<T>(string name) where T : Component { return Object.FindObjectsOfType(typeof(T)).Cast<T>().First(c => c.name == name); }

	static void ToRace(string level = "desert") { Do("level " + level, "seconds 6.2"); }

	// A shortcut across the track: the buggy put at a pose, at a speed along its heading, for a frame.
	static void Put(Vector3 position, Quaternion rotation, float speed = 0f)
	{
		Car.position = new Vector3(position.x, 1f, position.z);
		Car.rotation = rotation;
		Car.rigidbody.velocity = Car.forward * speed;
		Do("frames 2");
	}
	static void Put(Transform at, float speed = 0f) { Put(at.position, at.rotation, speed); }

	Vector3 _target;

	// As a player drives: a finger on the right or left third of the screen turns toward the path 13 m ahead.
	void Drive(float seconds, Func<bool> until = null)
	{
		WaypointsFromAnim path = Live<WaypointsFromAnim>();
		for (float t = 0f; t < seconds && (until == null || !until()); t += 0.05f)
		{
			float at = path.GetRelativePosition(path.GetNearestPoint(Car.position));
			if (at >= 0f) _target = path.getPointAt((at + 0.05f) % 1f);
			float side = Vector3.Dot(Car.right, (_target - Car.position).normalized);
			Do(side > 0.1f ? "touch 1100 360" : side < -0.1f ? "touch 180 360" : "release", "seconds 0.05");
		}
		Do("release");
	}

	// The track builds the chosen model, with its chosen accessories, at the start point.
	[Fact]
	public void BuggySpawnsTheChosenModelAtTheStart()
	{
		GameManager.Buggy = Buggydata.TYPEBUGGY.BUGGY2;
		GameManager.Accessory1 = GameManager.Accessory3 = true;
		Do("level desert", "frames 2");
		Assert.NotNull(Car.FindChild("Buggy/model2"));
		Assert.Equal("101", string.Concat(Enumerable.Range(1, 3).Select(i => Car.FindChild("Buggy/accessory" + i).gameObject.active ? 1 : 0)));
		Assert.Equal(Live<BuggySetup>()._data._startingPoint.position, Car.position);
	}

	// Fade and intro camera, 3-2-1, the race widgets; Pause, Resume, Respawn, Retry (back to the countdown), Home.
	[Fact]
	public void RaceRunsFromTheIntroThroughPauseRetryAndHome()
	{
		Do("level desert", "seconds 1");
		Renderer fade = Live<RaceTimeTrial>()._fadeOpaque.GetComponent<Renderer>();
		Assert.Equal("CamParent", Camera.main.transform.parent.name);
		Assert.True(fade.material.color.a < 0.1f && !Shown("_countDownWidget"));
		Do("seconds 1.9");
		Assert.True(fade.material.color.a > 0.3f);
		Do("seconds 0.6");
		Assert.Null(Camera.main.transform.parent);
		Assert.Equal("3", Text("_countDownWidget"));
		Assert.True(Sound("_decompte321").isPlaying);
		Do("seconds 2.7");
		Assert.Equal("1/3 1/1", Text("_tourWidget"));
		Assert.Equal(Car.gameObject, Camera.main.GetComponent<BuggyCameraFollow>()._buggyFollow);
		Drive(2f);
		Assert.StartsWith("00:02:", Text("_chronoWidget"));
		Do("click _btnPause", "frames 2");
		Assert.True(new[] { "_btnResume", "_btnRetry", "_btnRespawn", "_btnHome" }.All(Shown) && !Shown("_chronoWidget"));
		Vector3 at = Car.position;
		Do("seconds 1", "click _btnResume", "frames 2");
		Assert.StartsWith("00:02:", Text("_chronoWidget"));
		Assert.True(Speed > 5f && Car.position != at);
		Do("click _btnPause", "frames 2", "click _btnRespawn", "frames 1");
		Assert.True((Car.position - Checkpoint(0).position).magnitude < 1f);
		GameObject first = Car.gameObject;
		Do("click _btnPause", "frames 2", "click _btnRetry", "frames 5");
		Assert.True(first == null && Car.position == Live<BuggySetup>()._data._startingPoint.position);
		Assert.Equal("3", Text("_countDownWidget"));
		Do("seconds 3.2");
		Assert.StartsWith("00:00:", Text("_chronoWidget"));
		Do("click _btnPause", "frames 2", "click _btnHome", "frames 3");
		Assert.Equal("1bis_lien", Application.loadedLevelName);
	}

	// Three laps driven by touches end with the results; the run is saved as XML and replayed, the camera on it.
	[Fact]
	public void ThreeLapsByTouchEndWithTheResultsAndTheReplay()
	{
		ToRace();
		Drive(150f, () => Shown("_chronoEndWidget"));
		Assert.Matches(@"^0[01]:[0-5]\d:\d{3}$", Text("_chronoEndWidget"));
		Assert.True(Shown("_btnRetry") && Shown("_btnHome") && !Shown("_btnPause"));
		string xml = Live<RaceTimeTrial>()._ghostRecorder.GetStringGhostRecord();
		Assert.InRange(GhostRecord.Load(xml)._frameList.Count, 200, 1500);
		GameObject ghost = Camera.main.GetComponent<BuggyCameraFollow>()._buggyFollow;
		Assert.Equal("GhostBuggy", ghost.name);
		Assert.False(BuggyFactory2._buggy.active);
		Vector3 at = ghost.transform.position;
		Do("seconds 0.5");
		Assert.NotEqual(at, ghost.transform.position);
	}

	// With no finger the buggy drives off by itself and the camera follows; a finger on the right or left third steers,
	// the reverse button backs up, two fingers boost past the top speed while the gauge lasts, widening the camera; a flipped
	// buggy is set upright, one stuck in the air is put back on the path after 5 s.
	[Fact]
	public void TouchesDriveSteerReverseAndBoostTheBuggy()
	{
		ToRace();
		Do("seconds 2");
		Assert.True(Speed > 8f && Car.forward == Vector3.forward);
		Assert.True((Camera.main.transform.position - Car.TransformPoint(new Vector3(0f, 4f, -7f))).magnitude < 4f);
		Do("touch 1100 360", "seconds 0.5");
		float right = Car.forward.x;
		Do("touch 180 360", "seconds 1");
		Assert.True(right > 0.3f && Car.forward.x < right - 0.4f);
		Do("release");
		float fov = Camera.main.fov;
		Put(Checkpoint(0), 18f);
		BoostManager.setBoostValue(0.1f);
		Do("touch 100 360 1200 360", "seconds 0.3");
		float boosted = Speed;
		Assert.True(boosted > 24f && Camera.main.fov > fov + 5f && Sound("_boost").isPlaying);
		Do("seconds 0.4");
		Assert.True(BoostManager.getBoostValue() == 0f && Speed < boosted);
		Do("release");
		Put(Checkpoint(0));
		Do("touch 640 100", "press _btnReverseCar", "seconds 1");
		Assert.True(Vector3.Dot(Car.rigidbody.velocity, Car.forward) < -2f);
		Do("release");
		Put(Checkpoint(0).position, Quaternion.Euler(0f, 0f, 180f));
		Do("seconds 2.5");
		Assert.True(Car.up.y > 0.99f);
		Put(Checkpoint(0));
		Car.position += Vector3.up * 2f;
		Car.rigidbody.velocity = Vector3.zero;
		Do("seconds 4.8");
		Assert.Equal(3f, Car.position.y);
		Do("seconds 0.4");
		Assert.True((Car.position - Live<WaypointsFromAnim>().GetNearestPoint(Car.position)).magnitude < 0.01f);
	}

	// A skipped checkpoint warns, facing backwards shows the wrong-way sign, straying too far or taking a checkpoint out
	// of order puts the buggy back at the current checkpoint.
	[Fact]
	public void CheckpointsWarnAndPutTheBuggyBack()
	{
		ToRace();
		Drive(2f);
		Put(Checkpoint(1).position + Checkpoint(1).forward * 10f, Checkpoint(1).rotation, 10f);
		Do("frames 2");
		Assert.True(Shown("_warningWidget") && Sound("_checkPointFailed").isPlaying);
		Put(Checkpoint(2));
		Assert.True((Car.position - Checkpoint(0).position).magnitude < 1f);
		Assert.False(Shown("_sensWidget"));
		Put(Checkpoint(0).position, Quaternion.Euler(0f, 180f, 0f));
		Do("seconds 1.2");
		Assert.True(Shown("_sensWidget"));
		Put(Checkpoint(0).position + Vector3.left * 30f, Checkpoint(0).rotation);
		Do("frames 1");
		Assert.True((Car.position - Checkpoint(0).position).magnitude < 1f);
	}

	// Checkpoints count only in order; checkpoint 0 after the last ends a lap, the lap chrono starts again and the best lap is kept.
	[Fact]
	public void LapsEndAtCheckpointZeroAfterTheLastAndKeepTheBest()
	{
		ToRace();
		Put(Checkpoint(0));
		Put(Checkpoint(2));
		Do("seconds 2");
		foreach (int i in new[] { 1, 2, 3, 0 }) Put(Checkpoint(i));
		Assert.Equal("2/3 1/1", Text("_tourWidget"));
		Assert.StartsWith("00:02:", Text("_chronoWidgetBest"));
		foreach (int i in new[] { 3, 1, 2, 3, 0 }) Put(Checkpoint(i));
		Assert.Equal("3/3 1/1", Text("_tourWidget"));
		Assert.StartsWith("00:00:", Text("_chronoWidgetBest"));
		Do("seconds 1");
		Assert.StartsWith("00:01:", Text("_chronoWidgetRace"));
		foreach (int i in new[] { 1, 2, 3, 0 }) Put(Checkpoint(i));
		Do("seconds 1.5");
		Assert.StartsWith("00:03:", Text("_chronoEndWidget"));
	}

	// The countdown shows 3, 2 and 1 a second apart, then starts the race and its chrono.
	[Fact]
	public void CountdownTicksThreeTwoOneThenStartsTheRace()
	{
		Do("level desert", "seconds 3");
		List<string> shown = new List<string>();
		int frames = 0;
		for (; frames < 300 && !Shown("_chronoWidget"); frames++)
		{
			if (Shown("_countDownWidget") && (shown.Count == 0 || shown.Last() != Text("_countDownWidget"))) shown.Add(Text("_countDownWidget"));
			Do("frames 1");
		}
		Assert.Equal(new[] { "3", "2", "1" }, shown);
		Assert.InRange(frames, 180, 190);
	}

	// A pickup flies to the buggy, fills the gauge shown on the boost bar, and comes back after its delay.
	[Fact]
	public void BoostPickupFillsTheGaugeAndComesBack()
	{
		ToRace();
		Boost[] pickups = Object.FindObjectsOfType(typeof(Boost)).Cast<Boost>().ToArray();
		Vector3[] homes = pickups.Select(p => p.transform.position).ToArray();
		Drive(20f, () => BoostManager.getBoostValue() > 0f);
		Do("frames 20");
		Assert.Equal(0.35f, ((WidgetBar)W("_boostBar"))._progress, 3);
		Boost taken = Assert.Single(pickups, p => !p.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.NotEqual(homes[Array.IndexOf(pickups, taken)], taken.transform.position);
		Do("seconds 5");
		Assert.True(pickups.All(p => p.GetComponentInChildren<MeshRenderer>().enabled));
		Assert.Equal(homes, pickups.Select(p => p.transform.position));

		// Taken again after the buggy was put back elsewhere while it flew: it flies from full size once more.
		Put(taken.transform.position - taken.transform.forward * 3f, taken.transform.rotation, 10f);
		Do("frames 2");
		Put(Live<CheckPointManager>()._listCheckPoint.Select(c => c.transform).OrderBy(c => (c.position - taken.transform.position).magnitude).Last());
		Do("seconds 6");
		Put(taken.transform.position - taken.transform.forward * 3f, taken.transform.rotation, 10f);
		Do("frames 4");
		Assert.True(taken.transform.localScale.x > 0.9f && taken.GetComponentInChildren<MeshRenderer>().enabled);
	}

	// Mud slows, the ramp speeds up, ice changes the wheels' grip through Car, the pit puts the buggy back, sand turns
	// the dust on and off, and the track's drag reaches Car.
	[Fact]
	public void TrackZonesActOnTheBuggy()
	{
		ToRace("city");
		Assert.Equal(1.5f, TrackData.DragMultiplierX());
		Transform mud = Live<TriggerSlowDownRigidBody>().transform, ramp = Live<TriggerBoostTremplins>().transform;
		Put(mud, 15f);
		Do("seconds 0.2");
		Assert.True(Speed < 14f);
		Assert.False(Live<BuggyDustFX>()._showParticle);
		Put(ramp.position - ramp.forward * 2f, ramp.rotation, 15f);
		Do("seconds 0.3");
		Assert.True(Speed > 17f);
		Put(Live<TriggerDriftCar>().transform, 10f);
		Assert.Equal(2f, Car.GetComponentInChildren<WheelCollider>().forwardFriction.stiffness);
		Put(Live<DustToggle>().transform);
		Assert.Equal(1f, Car.GetComponentInChildren<WheelCollider>().forwardFriction.stiffness);
		Assert.True(Live<BuggyDustFX>()._showParticle);
		Put(Live<TriggerRespawnBuggy>().transform);
		Assert.True((Car.position - Checkpoint(0).position).magnitude < 0.1f);
	}

	// Dust behind the moving buggy, particles on the ramp (a contact begun slow too) and in the mud, the crash sound
	// at its strength, skid marks while sliding, the blob shadow, UV scale and scroll, spinning and followed objects, the front
	// camera on the path (the new buggy's after Retry), the quad.
	[Fact]
	public void EffectsFollowTheBuggy()
	{
		ToRace();
		Drive(1.5f);
		Assert.True(Named<ParticleSystem>("__DustBuggy").enableEmission);
		Assert.True((Car.position + Vector3.up * 8.246965f - Car.FindChild("BlobShadow").position).magnitude < 1e-3f);
		Transform ramp = Live<TriggerBoostTremplins>().transform;
		Put(ramp.position - ramp.forward * 2f, ramp.rotation, 15f);
		AudioSource crash = Car.GetComponentsInChildren<AudioSource>()[0];
		Assert.True(crash.isPlaying && crash.volume >= 0.5f && crash.volume <= 1f);
		Assert.True(Named<ParticleSystem>("Sparks(Clone)").isPlaying);
		Put(Live<TriggerSlowDownRigidBody>().transform, 15f);
		Assert.True(Named<ParticleSystem>("Splash(Clone)").isPlaying);
		Put(ramp.position - ramp.forward * 2f, ramp.rotation, 1f);
		Car.rigidbody.velocity = Car.forward * 15f;
		Do("frames 2");
		Assert.True(Named<ParticleSystem>("Sparks(Clone)").isPlaying);
		Put(Checkpoint(0).position, Checkpoint(0).rotation, 0f);
		Car.rigidbody.velocity = Car.right * 10f;
		Do("frames 3");
		Assert.NotEmpty(Live<Skidmarks>().GetComponent<MeshFilter>().mesh.vertices);
		Material water = Live<UVSlider>().GetComponent<Renderer>().sharedMaterial;
		Assert.True(water.GetTextureOffset("_MainTex").y > 5f && water.GetTextureScale("_MainTex").x > 1f);
		Assert.NotEqual(Quaternion.identity, Live<Rotate>().transform.rotation);
		Assert.Equal(Camera.main.transform.position, Live<SetPosition>().transform.position);
		Vector3 anchor = Live<AnchorToSpline>().transform.position;
		Assert.Equal(Live<WaypointsFromAnim>().GetNearestPoint(Car.position), anchor);
		Assert.Equal(anchor, Live<BuggyCameraFront>().transform.position);
		Assert.Equal(4, Live<MshQuad>().GetComponent<MeshFilter>().mesh.vertices.Length);
		Do("click _btnPause", "frames 1", "click _btnRetry", "seconds 8");
		Assert.Equal(Live<WaypointsFromAnim>().GetNearestPoint(Car.position), Live<BuggyCameraFront>().transform.position);
	}

	// The reticle follows the buggy on the map; MinimapActivator keeps its view hidden, as its _isNeeded says.
	[Fact]
	public void MinimapReticleFollowsTheBuggy()
	{
		ToRace();
		Drive(3f);
		Transform map = Live<Minimap>().transform;
		Vector3 expected = map.TransformPoint(Car.position / 10f);
		expected.y = 0.1f;
		Assert.True((map.FindChild("Reticle").position - expected).magnitude < 0.5f);
		MinimapActivator activator = Live<RaceTimeTrial>()._minimap;
		Assert.False(activator.gameObject.active || activator._rtt.active);
	}

	// Holding A plays the track animation, records the waypoints (over those in the level, one a sample) and prints the
	// path once the loop closes, with '.' decimals on a comma locale too.
	[Fact]
	public void HoldingARecordsThePathAndPrintsIt()
	{
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		Do("level desert", "key A", "frames 2", "key none", "seconds 1");
		Match length = Regex.Match(Output.ToString(), @"LENGTH : (\d+)\n((?:[\d.E-]+:-?[\d.]+\|1\|-?[\d.]+\|.*\n)+)");
		Assert.True(length.Success);
		int n = int.Parse(length.Groups[1].Value);
		Assert.InRange(n, 25, 40);
		Assert.Equal(n, length.Groups[2].Value.Split('\n').Length - 1);
		Transform[] points = Live<WaypointsFromAnim>()._data._controlPoints;
		Assert.Equal(n, points.Select(p => p.name).Distinct().Count());
		Assert.Equal(n, points.Length);
		string[] first = length.Groups[2].Value.Split(':', '|');
		Assert.Equal(float.Parse(first[1], CultureInfo.InvariantCulture), points[0].position.x, 3);
		Assert.Equal(float.Parse(first[3], CultureInfo.InvariantCulture), points[0].position.z, 3);
	}

	// ParsePath gives lane positions and rotations along the `path` resource (a file ending with a newline, read on a
	// comma locale); Waypoints reads its control points from it (each a bare object) and answers the nearest point, the length
	// and the point at a fraction of it, as the track's path does.
	[Fact]
	public void PathFilesGiveLanesAndTheNearestPoint()
	{
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		Do("level desert", "frames 3");
		Assert.Equal(new Vector3(25f, 1f, 40f), ParsePath.GetPosition(50f));
		Vector3 lane2 = ParsePath.GetPosition(25f, 2);
		Assert.Equal(25f, lane2.x);
		Assert.Equal(25.0, lane2.z, 1);
		Assert.Equal(new Quaternion(0f, 1f, 0f, 0f), ParsePath.GetRotation(55f));
		Assert.Equal(75f, ParsePath.GetCenterX());
		Waypoints path = Assert.Single(Object.FindObjectsOfType(typeof(Waypoints)).Cast<Waypoints>());
		Assert.Equal(16, path._data._controlPoints.Length);
		Assert.Equal(260.0, path.GetWayLength(), 2);
		Assert.True((path.GetNearestPoint(new Vector3(0f, 1f, 45f)) - new Vector3(0f, 1f, 40f)).magnitude < 1e-3f);
		Assert.True((path.getPointAt(0.105f) - new Vector3(-25f, 1f, -12.7f)).magnitude < 1e-3f);
		WaypointsFromAnim track = Live<WaypointsFromAnim>();
		Assert.Equal(0.105, track.GetRelativePosition(track.getPointAt(0.105f)), 3);
	}

	// A ghost record saves as one line of XML, positions rounded down to 0.1 and rotations to 0.001, and loads back.
	[Fact]
	public void GhostRecordSavesCompactXmlAndLoadsItBack()
	{
		GhostRecord record = new GhostRecord();
		GhostFrame frame = new GhostFrame();
		frame.t = 1.5f;
		frame.b._position = new Vector3(1.26f, -1.23f, 0f);
		frame.fl._rotation = new Quaternion(0.12345f, 0f, 0f, 0.5f);
		record._frameList.Add(frame);
		record._frameList.Add(new GhostFrame());
		string xml = record.Save();
		Assert.StartsWith("<?xml version=", xml);
		Assert.DoesNotContain("\n", xml);
		GhostFrame loaded = GhostRecord.Load(xml)._frameList[0];
		Assert.Equal(new[] { 1.5f, 1.2f, -1.3f, 0f, 0.123f, 0.5f }, new[] { loaded.t, loaded.b.px, loaded.b.py, loaded.b.pz, loaded.fl.rx, loaded.fl.rw });
		Assert.Equal(2, GhostRecord.Load(xml)._frameList.Count);
	}

	// The server's answer to game start: a ghost driving the path at 20 m/s from the start, over a lap and a half.
	static void ServerGhost()
	{
		WaypointsFromAnim path = Live<WaypointsFromAnim>();
		GhostRecord record = new GhostRecord();
		for (int i = 0; i < 200; i++)
		{
			GhostFrame frame = new GhostFrame();
			frame.t = i * 0.1f;
			frame.b._position = path.getPointAt((0.047f + i * 2f / 260f) % 1f);
			record._frameList.Add(frame);
		}
		Dictionary<string, string> answer = new Dictionary<string, string> { { "service", Services.GAMESTART }, { "mess_err", "" }, { "ghost", record.Save() } };
		typeof(RaceTimeTrial).GetMethod("OnDebutPartieHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Live<RaceTimeTrial>(), new object[] { answer });
	}

	// Against a server ghost the position is 2/2 while it leads (its laps counted as it wraps past the start),
	// 1/2 once the buggy passes it, even wide of a corner; Respawn from Pause starts from rest; after Retry the ghost waits
	// until the race starts.
	[Fact]
	public void ServerGhostGivesThePositionAndWaitsForTheRace()
	{
		Do("level desert", "frames 2");
		ServerGhost();
		Do("seconds 6.4");
		Assert.Equal("1/3 2/2", Text("_tourWidget"));
		Put(Checkpoint(0));
		Put(Checkpoint(1));
		Assert.Equal("1/3 1/2", Text("_tourWidget"));
		Put(new Vector3(30f, 1f, 45f), Quaternion.Euler(0f, 135f, 0f), 12f);
		Assert.Equal("1/3 1/2", Text("_tourWidget"));
		Do("click _btnPause", "frames 2", "click _btnRespawn");
		Assert.Equal(0f, Speed);
		Do("seconds 12.5");
		Put(Checkpoint(2));
		Assert.Equal("1/3 2/2", Text("_tourWidget"));
		foreach (int i in new[] { 3, 0, 1 }) Put(Checkpoint(i));
		Assert.Equal("2/3 1/2", Text("_tourWidget"));
		Do("click _btnPause", "frames 2", "click _btnRetry", "frames 5");
		ServerGhost();
		Do("frames 2");
		Vector3 at = BuggyFactory2._ghost.transform.position;
		Do("seconds 2.5");
		Assert.Equal(at, BuggyFactory2._ghost.transform.position);
		Do("seconds 1");
		Assert.NotEqual(at, BuggyFactory2._ghost.transform.position);
	}
}
