// Stand-in for Unity's Camera, Canvas, Animator, Renderer, SpriteRenderer, AudioSource, Rigidbody, Gizmos (state kept for display).
using System.Collections.Generic;

namespace UnityEngine;

public class Camera : Behaviour
{
	public static Camera main => EngineHost.objects.Find(g => g.InScene && g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>()?.enabled == true)?.GetComponent<Camera>();
}

public class Canvas : Behaviour
{
	public Camera worldCamera;
	public float planeDistance = 100;
}

public class Animator : Behaviour
{
	public List<string> Triggers = new List<string>();
	public void SetTrigger(string name) => Triggers.Add(name);
}

public class Renderer : Behaviour
{
	public Material material;
}

public class SpriteRenderer : Renderer
{
	public Sprite sprite;
}

public class AudioSource : Behaviour
{
	public float volume = 1;
	public AudioClip clip;
	public bool isPlaying { get; private set; }
	public List<string> Played = new List<string>();
	public void Play() { isPlaying = clip != null; if (isPlaying) Played.Add(clip.name); }
	public void Stop() => isPlaying = false;
	public void PlayOneShot(AudioClip c) { if (c != null) Played.Add(c.name); }
}

public enum ForceMode { VelocityChange = 2 }

public class Rigidbody : Component
{
	public Vector3 velocity;
	/// <summary>
	/// Every mode adds the force straight to velocity, with no mass or time step, which Unity does
	/// only for VelocityChange.
	/// </summary>
	public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
}

public static class Gizmos
{
	public static Color color { get; set; }
	public static void DrawSphere(Vector3 center, float radius) { }
}
