// Stand-in for Unity's Mathf and Random (headless, from the callers).
using System;

namespace UnityEngine;

public static class Mathf
{
	public static float Abs(float f) => Math.Abs(f);
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Sin(float f) => (float)Math.Sin(f);
	public static int CeilToInt(float f) => (int)Math.Ceiling(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Random
{
	/// <summary>
	/// The seed is fixed here, so every run repeats; Unity seeds differently on each run.
	/// </summary>
	static System.Random rng = new System.Random(1);
	public static void InitState(int seed) => rng = new System.Random(seed);
	public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
}
