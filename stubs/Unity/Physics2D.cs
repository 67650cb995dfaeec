// Stand-in for Unity's Rigidbody2D, Collider2D, BoxCollider2D, Collision2D (axis-aligned boxes).
using System;

namespace UnityEngine;

public class Rigidbody2D : Component
{
	public Vector2 position
	{
		get => transform.position;
		set => transform.position = new Vector3(value.x, value.y, transform.position.z);
	}
	public void MovePosition(Vector2 p) => position = p;
}

public class Collider2D : Behaviour
{
	public bool isTrigger;
	public Vector2 offset;
	internal virtual Vector2 Size => Vector2.zero;
	internal Vector2 Center => (Vector2)transform.position + offset;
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
