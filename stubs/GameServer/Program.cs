// Stand-in for the game's web server (dispatch.php, scene bundles, ghosts): a small HTTP server on 127.0.0.1 for the client.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

// GameServer PORT [--custom BUGGY=ACCESSORIES]... [--boosts N] [--error SERVICE=CODE]...   e.g. GameServer 8080 --custom 2=1,3 --boosts 50
// (PORT 0 picks a free port; --error makes that service answer the error code, e.g. --error init=ERR99)
// dispatch.php?service=init|login|buggy|debut_partie|fin_partie (form fields), scene/w_NAME.unity3d, ghost?track=N
public class GameServer
{
	readonly HttpListener _listener = new HttpListener();
	readonly Dictionary<string, string> _custom;   // buggy id -> accessories held, e.g. "1,3"
	readonly string _boosts;
	readonly Dictionary<string, string> _errors;   // service -> error code it answers
	readonly Dictionary<string, string> _games = new Dictionary<string, string>();   // id_partie -> track
	readonly Dictionary<string, (float time, string ghost)> _best = new Dictionary<string, (float, string)>();   // track -> best run
	int _lastId;

	public int Port { get; private set; }
	public string Address => "http://127.0.0.1:" + Port;

	GameServer(Dictionary<string, string> custom, string boosts, Dictionary<string, string> errors)
	{
		_custom = custom ?? new Dictionary<string, string>();
		_boosts = boosts ?? "0";
		_errors = errors ?? new Dictionary<string, string>();
	}

	// port 0 picks a free one (see Port)
	public static GameServer Start(int port = 0, Dictionary<string, string> custom = null, string boosts = "0", Dictionary<string, string> errors = null)
	{
		GameServer server = new GameServer(custom, boosts, errors);
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start(); port = ((IPEndPoint)probe.LocalEndpoint).Port; probe.Stop();
		}
		server.Port = port;
		server._listener.Prefixes.Add(server.Address + "/");
		server._listener.Start();
		Task.Run(server.Loop);
		return server;
	}

	public void Stop() => _listener.Close();

	async Task Loop()
	{
		while (_listener.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = await _listener.GetContextAsync(); } catch (Exception) { return; }
			try { Handle(ctx); }   // one request at a time
			catch (Exception e) { Console.Error.WriteLine(e); ctx.Response.StatusCode = 500; }
			ctx.Response.Close();
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		HttpListenerRequest req = ctx.Request;
		NameValueCollection f = HttpUtility.ParseQueryString(req.Url.Query);
		if (req.HasEntityBody)
			f.Add(HttpUtility.ParseQueryString(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd()));
		string path = req.Url.AbsolutePath;
		Console.WriteLine(req.HttpMethod + " " + path + " " + string.Join(" ", Array.ConvertAll(f.AllKeys, k => k + "=" + Short(f[k]))));
		if (path == "/dispatch.php")
			Reply(ctx, "text/xml", Encoding.UTF8.GetBytes(Dispatch(f, "http://" + req.Url.Authority).ToString(SaveOptions.DisableFormatting)));
		else if (path.StartsWith("/scene/w_") && path.EndsWith(".unity3d"))
			Reply(ctx, "application/octet-stream", Encoding.ASCII.GetBytes("UnityWeb"));   // blank placeholder bundle
		else if (path == "/ghost" && f["track"] != null && _best.TryGetValue(f["track"], out var best))
			Reply(ctx, "text/xml", Encoding.UTF8.GetBytes(best.ghost));
		else
			ctx.Response.StatusCode = 404;
	}

	XElement Dispatch(NameValueCollection f, string self)
	{
		XElement answer = new XElement("reponse");
		string service = f["service"] ?? string.Empty;
		string err = _errors.TryGetValue(service, out string set) ? set : string.Empty;
		switch (err == string.Empty ? service : "failed")
		{
			case "init":
				if (Empty(f["key"])) err = "ERR98";
				break;
			case "failed":   // the --error code stands
				break;
			case "login":
				if (Empty(f["email"]) || Empty(f["password"])) err = "ERR06";
				break;
			case "buggy":
				if (Empty(f["id"])) err = "ERR98";
				else answer.Add(new XElement("custom", _custom.TryGetValue(f["id"], out string held) ? held : string.Empty));
				break;
			case "debut_partie":
				if (Empty(f["track"])) { err = "ERR98"; break; }
				string id = (++_lastId).ToString();
				_games[id] = f["track"];
				answer.Add(new XElement("id_partie", id), new XElement("boosts", _boosts));
				if (f["ghost"] == "best" && _best.TryGetValue(f["track"], out var best))
					answer.Add(new XElement("ghost", new XCData(best.ghost)));
				break;
			case "fin_partie":
				if (Empty(f["id_partie"]) || !_games.TryGetValue(f["id_partie"], out string track)) { err = "ERR98"; break; }
				if (!Empty(f["temps"]) && !Empty(f["ghost"])
					&& float.TryParse(f["temps"].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float time)
					&& (!_best.TryGetValue(track, out var old) || time < old.time))
					_best[track] = (time, f["ghost"]);
				break;
			default:
				err = "ERR98";
				break;
		}
		if (service == "init") answer.Add(new XElement("path", err == string.Empty ? self : string.Empty));   // the client reads path even after an error
		answer.AddFirst(new XElement("mess_err", err));
		return answer;
	}

	static bool Empty(string s) => string.IsNullOrEmpty(s);
	static string Short(string s) => s != null && s.Length > 40 ? s.Substring(0, 40) + "...(" + s.Length + ")" : s;

	static void Reply(HttpListenerContext ctx, string type, byte[] body)
	{
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
	}

	public static void Main(string[] args)
	{
		Dictionary<string, string> custom = new Dictionary<string, string>(), errors = new Dictionary<string, string>();
		string boosts = "0";
		int port = args.Length > 0 && int.TryParse(args[0], out int p) ? p : -1;
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--boosts") boosts = args[i + 1];
			else if ((args[i] == "--custom" || args[i] == "--error") && args[i + 1].Contains('='))
				(args[i] == "--custom" ? custom : errors)[args[i + 1].Split('=')[0]] = args[i + 1].Split('=')[1];
			else port = -1;
		}
		if (port < 0 || args.Length % 2 == 0)
		{
			Console.Error.WriteLine("usage: GameServer PORT [--custom BUGGY=ACCESSORIES]... [--boosts N] [--error SERVICE=CODE]...");
			Environment.Exit(2);
		}
		GameServer server = Start(port, custom, boosts, errors);
		Console.WriteLine("GameServer listening on " + server.Address + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
