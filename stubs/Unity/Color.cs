// Stand-in for Unity's UnityEngine.Color (from the callers).
using System;
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color white => new Color(1, 1, 1);
	public static Color black => new Color(0, 0, 0);
	public static Color green => new Color(0, 1, 0);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}
