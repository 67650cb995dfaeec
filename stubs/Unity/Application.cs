// Stand-in for Unity's Application, Debug, Time, Screen and Resolution (headless, from the callers).
using System;

namespace UnityEngine;

public static class Application
{
	public static string version { get; set; } = "1.0";
	public static bool isPlaying => true;
	/// <summary>
	/// Only sets a flag for the host to read, while Unity ends the player.
	/// </summary>
	public static void Quit() => EngineHost.QuitRequested = true;
}

public static class Debug
{
	public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
	public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
	public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
}

public static class Time
{
	public static float time { get; internal set; }
	public static float deltaTime { get; internal set; }
	public static float fixedDeltaTime { get; set; } = 0.02f;
}

public struct Resolution
{
	public int width, height;
	public override string ToString() => width + " x " + height;
}

public static class Screen
{
	public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
	public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
	public static int width { get; private set; } = 1920;
	public static int height { get; private set; } = 1080;
	public static bool fullScreen { get; private set; } = true;
	public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
}
