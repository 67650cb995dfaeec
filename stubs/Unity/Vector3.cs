// Stand-in for Unity's UnityEngine.Vector3 (from the callers).
using System;
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
	{
		Vector3 d = target - current;
		// When the distance exceeds maxDelta but is at most 1e-5, normalized is zero here, so
		// current comes back unmoved; Unity divides by the distance and still steps by maxDelta.
		return d.magnitude <= maxDelta ? target : current + d.normalized * maxDelta;
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}
