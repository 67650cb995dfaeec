// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

[Serializable]
public abstract class UnityEventBase
{
	[NonSerialized] internal List<Delegate> calls = new List<Delegate>();
	protected void Add(Delegate d) { if (d != null) calls.Add(d); }
	/// <summary>
	/// Removes only the first matching listener here; Unity removes every call with the same target
	/// and method.
	/// </summary>
	protected void Remove(Delegate d) => calls.Remove(d);
}

[Serializable]
public class UnityEvent : UnityEventBase
{
	public void AddListener(UnityAction call) => Add(call);
	public void RemoveListener(UnityAction call) => Remove(call);
	public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
	public void AddListener(UnityAction<T0> call) => Add(call);
	public void RemoveListener(UnityAction<T0> call) => Remove(call);
	public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
}

[Serializable]
public class UnityEvent<T0, T1> : UnityEventBase
{
	public void AddListener(UnityAction<T0, T1> call) => Add(call);
	public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
	public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in calls.ToArray()) a(arg0, arg1); }
}
