using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives a fresh ExampleHost with its own PlayerPrefs file; reads the `show` lines.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
	protected ExampleHost Host;

	protected GameTest() => NewHost();

	protected void NewHost(int seed = 1)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
		Host = new ExampleHost(seed);
	}

	public void Dispose() => File.Delete(Prefs);

	/// <summary>Everything the commands printed, for what a single `show` may have missed.</summary>
	protected string Log = "";

	protected string Run(params string[] commands)
	{
		var output = string.Concat(commands.Select(Host.Run));
		Log += output;
		return output;
	}

	protected string Show() => Run("show");

	protected static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>The first capture group of the pattern in the text, or null.</summary>
	protected static string Get(string text, string pattern)
	{
		var m = Regex.Match(text, pattern);
		return m.Success ? m.Groups[1].Value : null;
	}

	protected static float X(string show) => F(Get(show, @"player: .* x=(\S+)"));
	protected static float Y(string show) => F(Get(show, @"player: .* y=(\S+)"));
	protected static int Score(string show) => int.Parse(Get(show, @"player: .* score=(\d+)"));
	protected static string State(string show) => Get(show, @"player: .* state=(\w+)");
	protected static string Effect(string show) => Get(show, @"player: .* effect=(.*)");
	protected static string Scene(string show) => Get(show, @"scene: (\w+)");
	protected static string Top(string show) => Get(show, @"menu: (\w+) \(top\)");

	/// <summary>Runs up to `seconds` in steps of 0.1 s until `until` holds for a `show`. With `jump`, keeps the runner in the
	/// next obstacle's gap as a player would: Space when falling below it (rising above it under reverse gravity).</summary>
	protected string Play(double seconds, Func<string, bool> until = null, bool jump = true)
	{
		string s = Show();
		for (float t = 0, last = float.NaN; t < seconds && (until == null || !until(s)); s = Show(), t += 0.1f)
		{
			bool running = State(s) == "running", reverse = running && Regex.IsMatch(Effect(s), "Reverse Gravity.*active");
			float y = running ? Y(s) : 0, dir = reverse ? -1 : 1, fall = dir * (last - y) / 0.1f, target = running ? Regex.Matches(s, @"obstacle: \d+ x=(\S+) gap=(\S+)")
				.Where(m => F(m.Groups[1].Value) + 0.8f > X(s)).Select(m => F(m.Groups[2].Value)).FirstOrDefault() : 0;
			bool press = jump && fall >= 5 - Math.Sqrt(Math.Max(0, 19.6f * (dir * (target - y) + 0.6f)));
			Run(press ? "key Space" : "wait 0", press ? "wait 0.0833" : "wait 0.1");
			last = y;
		}
		return s;
	}

	protected string Until(Func<string, bool> until, double seconds = 10) => Play(seconds, until, false);

	/// <summary>Starts a solo run and waits out its 3-2-1 countdown.</summary>
	protected string Solo() => Run("wait 1", "click Solo", "wait 3.7");

	/// <summary>Online with `peers` other players joined during the matchmaker's countdown; returns once the 10-s countdown ends.</summary>
	protected string Match(int peers = 1)
	{
		Run("wait 1", "click Online", "wait 1");
		for (int i = 1; i <= peers; i++) Run("peer join " + i);
		Run("wait 5");
		return Play(12, x => State(x) == "running");
	}

	protected static IEnumerable<GameObject> Objects(IEnumerable<GameObject> gs) =>
		gs.SelectMany(g => Objects(Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject)).Prepend(g));

	/// <summary>A scene object of the game by name, for what `show` does not print.</summary>
	protected static GameObject Find(string name) => Objects(EngineHost.Roots).FirstOrDefault(g => g.name == name);
}
