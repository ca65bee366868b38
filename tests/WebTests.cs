// The web start, the server reporting and the race checker, against the game server stand-in on a free port.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class WebTests : HostTest
{
	GameServer _server;

	public override void Dispose() { _server?.Stop(); base.Dispose(); }

	// The stand-in (it logs each request to the same output) and the web player's page; the editor plays the web build.
	void Serve(string query, bool editor = false, string boosts = "0", Dictionary<string, string> errors = null)
	{
		_server = GameServer.Start(0, new Dictionary<string, string> { { "2", "1,3" } }, boosts, errors);
		EngineHost.IsWebPlayer = true;
		EngineHost.IsEditor = editor;
		EngineHost.SrcValue = _server.Address + "/game.html?" + query.Replace("INIT", Url("/dispatch.php?service=init"));
	}

	string Url(string path) { return Uri.EscapeDataString(_server.Address + path); }

	static void Until(Func<bool> done) { for (int i = 0; i < 1200 && !done(); i++) EngineHost.Frame(); }

	static string Position() { return Live<GuiTimeTrial>()._tourWidget.GetGameObject().GetComponentsInChildren<UILabel>().First(l => l.name == "12").text; }

	// Three laps: the buggy put on each checkpoint in turn, the crossing reaching it through the physics step.
	static void ThreeLaps()
	{
		CheckPoint[] checkpoints = Live<CheckPointManager>()._listCheckPoint;
		for (int i = 0; i <= 12; i++)
		{
			Transform buggy = BuggyFactory2.GetBuggy().transform;
			buggy.position = checkpoints[i % 4].transform.position;
			buggy.rotation = checkpoints[i % 4].transform.rotation;
			Do("seconds 0.3");
		}
		Do("seconds 2");
	}

	// Init, buggy settings (in the editor, a login first), the bar following the bundle download, then the track; a
	// second web start loads the same bundle again.
	[Theory, InlineData(false), InlineData(true)]
	public void WebStartSetsTheBuggyThenLoadsTheTrack(bool editor)
	{
		Serve("url_init=INIT&buggy=2&track=3&ghost=best", editor);
		Do("level web");
		WidgetBar bar = Live<GuiLoaderWeb>()._loadingBar;
		List<float> shown = new List<float>();
		Until(() => { shown.Add(bar._progress); return Application.loadedLevelName != "web"; });
		Assert.Equal("city", Application.loadedLevelName);
		Assert.Equal(new[] { 0f, 1f }, shown.Distinct());
		Assert.Equal("BUGGY2 True False True", GameManager.Buggy + " " + GameManager.Accessory1 + " " + GameManager.Accessory2 + " " + GameManager.Accessory3);
		string log = Output.ToString();
		int login = log.IndexOf("service=login"), buggy = log.IndexOf("service=buggy");
		Assert.True(editor ? login >= 0 && login < buggy && log.Contains("login OK") : login < 0);
		Assert.Contains("GET /scene/w_city.unity3d", log);
		Do("level web");
		Until(() => Application.loadedLevelName != "web");
		Assert.Equal("city", Application.loadedLevelName);
	}

	// An error code from the server is logged and the error page opened.
	[Theory]
	[InlineData(false, "init", "ERR99", "erreur serveur")]
	[InlineData(false, "buggy", "ERR97", "problème de session")]
	[InlineData(true, "login", "ERR06", "erreur d'identification")]
	public void ServerErrorIsLoggedAndOpensTheErrorPage(bool editor, string service, string code, string message)
	{
		Serve("url_init=INIT&buggy=2&track=1", editor, errors: new Dictionary<string, string> { { service, code } });
		Do("level web", "seconds 1");
		Assert.Contains("webservice error: " + code + "\n" + message + "\nOpenURL http", Output.ToString().Replace("\r", ""));
	}

	// A request that cannot reach the server is answered with its error: the race still ends with the
	// results, and the web start opens the error page.
	[Fact]
	public void ServerGoneStillEndsTheRaceAndOpensTheErrorPage()
	{
		Serve("url_init=INIT&buggy=1&track=1");
		Do("level web");
		Until(() => Application.loadedLevelName == "desert");
		Do("seconds 7");
		_server.Stop();
		ThreeLaps();
		Assert.Contains("Server - fin_partie: ", Output.ToString());
		Assert.True(Live<GuiTimeTrial>()._chronoEndWidget.GetGameObject().active);
		Do("level web", "seconds 1");
		string log = Output.ToString();
		Assert.Contains("OpenURL http", log.Substring(log.IndexOf("Server - init: ")));
	}

	// Game start at each countdown (boosts and the best ghost from the answer), game end with time and ghost, or without when left.
	[Fact]
	public void RaceReportsStartAndEndToTheServer()
	{
		Serve("url_init=INIT&buggy=1&track=1&ghost=best", boosts: "50");
		Do("level web");
		Until(() => Application.loadedLevelName == "desert");
		Do("seconds 7");
		Assert.Contains("service=debut_partie key=YOUR_APP_KEY buggy=1 track=1 ghost=best", Output.ToString());
		Assert.Equal(1f, BoostManager.getBoostValue());
		Assert.Equal("1/1", Position());

		ThreeLaps();
		Assert.Matches(@"service=fin_partie key=\S+ id_partie=1 temps=[\d.,]+ ghost=<\?xml", Output.ToString());

		Do("click _btnRetry", "seconds 4");
		Assert.Equal("2/2", Position());
		Do("click _btnPause", "frames 1", "click _btnHome", "seconds 1");
		Assert.Matches(@"service=fin_partie key=\S+ id_partie=2\r?\n", Output.ToString());
	}

	// The ghost from url_ghost (posted to the server first), or else the built-in one, replayed with the camera on it.
	[Theory, InlineData(true), InlineData(false)]
	public async Task RaceCheckerReplaysTheGhost(bool download)
	{
		Serve("buggy=1");
		if (download)
		{
			EngineHost.SrcValue += "&url_ghost=" + Url("/ghost?track=1");
			using HttpClient http = new HttpClient();
			string dispatch = _server.Address + "/dispatch.php?service=";
			await http.PostAsync(dispatch + "debut_partie", new FormUrlEncodedContent(new Dictionary<string, string> { { "track", "1" } }));
			await http.PostAsync(dispatch + "fin_partie", new FormUrlEncodedContent(new Dictionary<string, string> { { "id_partie", "1" }, { "temps", "9" },
				{ "ghost", GhostDebugTmpXML._GhostXmlTmp.Replace("<b><px>0</px>", "<b><px>7</px>") } }));
		}
		Do("level raceChecker");
		WidgetBar bar = Live<GuiRaceChecker>()._loadingBar;
		Do("seconds 1");
		GameObject ghost = BuggyFactory2.GetGhost();
		Assert.Same(ghost, Camera.main.GetComponent<BuggyCameraFollow>()._buggyFollow);
		List<float> z = new List<float>();
		Until(() => { z.Add(ghost.transform.position.z); return z.Count == 30; });
		Assert.True(z.Distinct().Count() > 5);
		Assert.Equal(download ? 7f : 0f, ghost.transform.position.x, 3);
		Assert.Equal(1f, bar._progress);
		Assert.Equal(download, Output.ToString().Contains("GET /ghost track=1"));
	}

	// A ghost that cannot be downloaded (none stored for the track) is logged, and nothing is replayed.
	[Fact]
	public void RaceCheckerLogsAFailedDownload()
	{
		Serve("buggy=1");
		EngineHost.SrcValue += "&url_ghost=" + Url("/ghost?track=2");
		Do("level raceChecker", "seconds 1");
		Assert.Contains("RaceChecker - ghost: 404", Output.ToString());
		Assert.Null(BuggyFactory2._ghost);
	}
}
