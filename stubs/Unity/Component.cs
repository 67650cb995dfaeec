// Stand-in for Unity's Component and Behaviour (headless, from the callers).
using System;

namespace UnityEngine;

public class Component : Object
{
	[NonSerialized] internal GameObject gameObjectRaw;
	public GameObject gameObject => gameObjectRaw;
	public Transform transform => gameObjectRaw.transform;
	public override string name { get => gameObjectRaw.name; set => gameObjectRaw.name = value; }
	public T GetComponent<T>() => gameObjectRaw.GetComponent<T>();
	public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectRaw.GetComponentInChildren<T>(includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectRaw.GetComponentsInChildren<T>(includeInactive);
	public T GetComponentInParent<T>() => gameObjectRaw.GetComponentInParent<T>();
	public void SendMessage(string methodName) => gameObjectRaw.SendMessage(methodName);
}

public class Behaviour : Component
{
	bool on = true;
	public bool enabled
	{
		get => on;
		set
		{
			if (on == value) return;
			on = value;
			if (this is MonoBehaviour m) EngineHost.EnabledChanged(m);
		}
	}
}
