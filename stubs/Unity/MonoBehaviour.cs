// Stand-in for Unity's MonoBehaviour, Coroutine and yield instructions (headless, from the callers).
using System;
using System.Collections;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
	[NonSerialized] internal bool awoken, isOn, started;

	public Coroutine StartCoroutine(IEnumerator routine)
	{
		if (!gameObject.activeInHierarchy || destroyed)
		{
			Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
			return null;
		}
		var c = new Coroutine { owner = this, routine = routine };
		EngineHost.coroutines.Add(c);
		EngineHost.Advance(c);
		return c;
	}
	public void StopCoroutine(Coroutine routine) => routine.done = true;
	public void StopAllCoroutines() { foreach (var c in EngineHost.coroutines) if (c.owner == this) c.done = true; }
	/// <summary>
	/// The timer is added without checking repeatRate, unlike Unity, which throws for a rate above
	/// zero but not above 0.00001.
	/// </summary>
	public void InvokeRepeating(string methodName, float time, float repeatRate)
		=> EngineHost.timers.Add(new EngineHost.Timer { owner = this, method = methodName, at = EngineHost.now + time, rate = repeatRate });
	public static void print(object message) => Debug.Log(message);
}

public class YieldInstruction { }
public sealed class Coroutine : YieldInstruction
{
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal int kind, frame;
	internal double at;
	internal bool done;
}
public sealed class WaitForSeconds : YieldInstruction
{
	internal readonly float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
public sealed class WaitForEndOfFrame : YieldInstruction { }
