// Stand-in for Unity's Physics2D (layer collision matrix), Rigidbody2D, Collider2D, BoxCollider2D, Collision2D (axis-aligned boxes).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class Physics2D
{
	internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
	static (int, int) Pair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));
	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
	{
		if (ignore) ignored.Add(Pair(layer1, layer2));
		else ignored.Remove(Pair(layer1, layer2));
	}
	internal static bool Ignores(GameObject a, GameObject b) => ignored.Contains(Pair(a.layer, b.layer));
}

public class Rigidbody2D : Component
{
	public Vector2 position
	{
		get => transform.position;
		set => transform.position = new Vector3(value.x, value.y, transform.position.z);
	}
	/// <summary>
	/// Moves at once in this stub; Unity applies MovePosition during the next physics step.
	/// </summary>
	public void MovePosition(Vector2 p) => position = p;
}

public class Collider2D : Behaviour
{
	public bool isTrigger;
	public Vector2 offset;
	internal virtual Vector2 Size => Vector2.zero;
	internal Vector2 Center => (Vector2)transform.position + offset;
	/// <summary>
	/// Boxes stay axis-aligned here, ignoring rotation and scale, unlike Unity's colliders.
	/// </summary>
	internal bool Overlaps(Collider2D o)
	{
		Vector2 d = Center - o.Center, s = Size + o.Size;
		return Math.Abs(d.x) * 2 < s.x && Math.Abs(d.y) * 2 < s.y;
	}
}

public class BoxCollider2D : Collider2D
{
	public Vector2 size = Vector2.one;
	internal override Vector2 Size => size;
}

public class Collision2D
{
	public Collider2D collider { get; }
	public GameObject gameObject => collider.gameObject;
	public Collision2D(Collider2D other) { collider = other; }
}
