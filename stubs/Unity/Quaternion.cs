// Stand-in for Unity's UnityEngine.Quaternion (from the callers).
using System;

namespace UnityEngine;

/// <summary>
/// There is no ToString override, so printing a Quaternion gives its type name, unlike Unity, which
/// prints its four components.
/// </summary>
[Serializable]
public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		Vector3 n = axis.normalized;
		float s = (float)Math.Sin(angle * Math.PI / 360);
		return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(angle * Math.PI / 360));
	}

	// Unity's order: z, then x, then y.
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

	public Vector3 eulerAngles
	{
		get
		{
			double sx = Math.Clamp(2 * (w * x - y * z), -1, 1), ey, ez = 0;
			if (Math.Abs(sx) < 0.9999)
			{
				ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
			}
			else ey = Math.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z));
			return new Vector3(Deg(Math.Asin(sx)), Deg(ey), Deg(ez));
		}
	}

	static float Deg(double r) => (float)((r * 180 / Math.PI + 360) % 360);
	static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	/// <summary>
	/// Internal here, unlike Unity's public Quaternion.Inverse.
	/// </summary>
	internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

	public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
	{
		if (Dot(from, to) < 0) to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
		double th = Math.Acos(Math.Min(Dot(from, to), 1)), s = Math.Sin(th);
		if (th < 1e-5) return to;
		double t = Math.Min(1, maxDegreesDelta / (th * 360 / Math.PI));
		float a = (float)(Math.Sin((1 - t) * th) / s), b = (float)(Math.Sin(t * th) / s);
		return new Quaternion(a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z, a * from.w + b * to.w);
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Cross(u, v);
		return v + q.w * t + Cross(u, t);
	}

	static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}
