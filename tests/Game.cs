using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game in this process, started as the example starts it: the statics of the
/// game and its stand-ins as a new process has them, a data folder, the server's address (by
/// default a closed port on this machine), and the console captured.
/// </summary>
public sealed class Game : IDisposable
{
	public const string NO_SERVER = "http://127.0.0.1:1/";

	/// <summary>Each static field of the game and its stand-ins with the value it starts with.</summary>
	static readonly List<KeyValuePair<FieldInfo, object>> initial = new[] { typeof(GameManager).Assembly, typeof(Engine).Assembly }
		.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	public readonly string dataDir;
	readonly StringWriter printed = new StringWriter();
	readonly TextWriter console = Console.Out;

	public Game(string dataDir = null, string server = NO_SERVER, Action beforeStart = null, bool start = true)
	{
		this.dataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
		Console.SetOut(printed);
		// The static collections start empty, so each gets a new empty one.
		foreach (var field in initial)
			field.Key.SetValue(null, field.Value is ICollection ? Activator.CreateInstance(field.Value.GetType()) : field.Value);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", this.dataDir);
		ServerSettings.DOMAIN = server;
		if (beforeStart != null) beforeStart();
		if (start) GameScene.Launch();
	}

	/// <summary>The saved Classic level, as the game keeps it on the phone.</summary>
	public static Action Level(int classic, int extreme = 1)
	{
		return () => {
			PlayerPrefs.SetString("MyLeaderboardScoreClassic", "You|11|" + classic);
			PlayerPrefs.SetString("MyLeaderboardScoreExtreme", "You|11|" + extreme);
			PlayerPrefs.SetInt("ExtremeMode", classic >= 25 ? 1 : 0);
		};
	}

	public string Printed { get { return printed.ToString(); } }

	public static string Line(string prefix)
	{
		return Player.Show().Split('\n').FirstOrDefault(l => l.StartsWith(prefix));
	}

	/// <summary>The pieces on the stage that can be seen: name and what shows.</summary>
	public static List<KeyValuePair<string, string>> Pieces()
	{
		return Regex.Matches(Player.Show(), @"^  (\S+) \[\w+\] (.*)$", RegexOptions.Multiline)
			.Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value)).ToList();
	}

	/// <summary>The timer as PlayLevel last saw it, while looking at the pieces.</summary>
	public static string timerAtLook;

	/// <summary>
	/// Plays the next level as a player: starts it from the menu (an Extreme run goes on by itself),
	/// looks at the pieces, taps to call the hint, reads it, answers and waits until the result has
	/// been shown. Returns the hint and the result, "hint: Numerical Order -> hint: LEVEL PASSED!".
	/// </summary>
	public static string PlayLevel(bool win = true)
	{
		var before = MemoryGame.current;
		Player.Tap("StartGame");
		for (int i = 0; i < 90 && ReferenceEquals(MemoryGame.current, before); i++) Player.Wait(Player.FRAME);
		Player.Wait(0.1f);
		var look = Pieces();
		timerAtLook = Line("timer: ");
		Player.Tap("GameStage");
		Player.Wait(0.5f);
		var hint = Line("hint: ");
		Player.Wait(1.5f);
		foreach (var tap in Answer(hint, look, win)) Player.Tap(tap);
		Player.Wait(0.5f);
		var result = Line("hint: ");
		Player.Wait(0.7f);
		return hint + " -> " + result;
	}

	public static IEnumerable<string> Answer(string hint, List<KeyValuePair<string, string>> look, bool win)
	{
		var seen = look.Select(p => p.Key).ToList();
		if (hint.Contains("Find the Extra Card"))
			return new[] { win ? Pieces().Select(p => p.Key).Except(seen).Single() : seen[0] };
		if (hint.Contains("Numerical Order"))
			return win ? seen.OrderBy(int.Parse) : seen.OrderByDescending(int.Parse);
		var digits = hint.Contains("Call me maybe") ? look.Single().Value.Replace(",", string.Empty)
			: string.Empty + look.Count(p => p.Value == Regex.Match(hint, @"\[(.+)\]").Groups[1].Value);
		if (!win) digits = string.Empty + (digits[0] - '0' + 1) % 10;
		return digits.Select(d => "Calc" + d);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Assert.Empty(Engine.exceptions);
	}
}

/// <summary>The game server's stand-in, stubs/server, served on a free loopback port while the test runs.</summary>
public sealed class ServerStandIn : IDisposable
{
	readonly Process process;
	readonly List<string> log = new List<string>();
	public readonly string url;

	/// <summary>Serves stubs/server, or a copy of it without the file named leaveOut.</summary>
	public ServerStandIn(string leaveOut = null)
	{
		var dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir);
		var served = Path.Combine(dir, "stubs", "server");
		if (leaveOut != null)
		{
			var copy = Directory.CreateTempSubdirectory("server").FullName;
			foreach (var file in Directory.GetFiles(served, "*", SearchOption.AllDirectories).Where(f => Path.GetFileName(f) != leaveOut))
			{
				var to = Path.Combine(copy, Path.GetRelativePath(served, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			served = copy;
		}
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		url = "http://127.0.0.1:" + port + "/";
		process = Process.Start(new ProcessStartInfo("python3", "-u -m http.server " + port + " --bind 127.0.0.1 --directory " + served) {
			RedirectStandardError = true, RedirectStandardOutput = true, UseShellExecute = false });
		process.ErrorDataReceived += (sender, e) => { lock (log) log.Add(e.Data); };
		process.BeginErrorReadLine();
		for (int i = 0; !Served("") && i < 100; i++) Thread.Sleep(50);
	}

	/// <summary>Whether the server answers, or has logged a request for that path.</summary>
	public bool Served(string path)
	{
		if (path == string.Empty)
		{
			try { using (new TcpClient("127.0.0.1", new Uri(url).Port)) return true; }
			catch (SocketException) { return false; }
		}
		for (int i = 0; i < 40; i++, Thread.Sleep(50))
			lock (log) if (log.Any(l => l != null && l.Contains("GET /" + path))) return true;
		return false;
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
