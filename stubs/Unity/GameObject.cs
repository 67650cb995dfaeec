// Stand-in for Unity's UnityEngine.GameObject (headless, from the callers).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
	internal readonly List<Component> components = new List<Component>();
	internal readonly bool isAsset = EngineHost.assetDepth > 0;
	internal bool keep, activeSelfRaw = true;
	public string tag = "Untagged";
	public int layer;
	public Transform transform { get; }

	public GameObject(string name = "New Game Object", params Type[] components)
	{
		this.name = name;
		transform = (Transform)Attach(new RectTransform());
		EngineHost.objects.Add(this);
		foreach (var t in components) AddComponent(t);
	}

	public bool activeSelf => activeSelfRaw;
	public bool activeInHierarchy => activeSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	internal bool InScene => !destroyed && !isAsset;

	public void SetActive(bool value)
	{
		if (activeSelfRaw == value) return;
		bool was = activeInHierarchy;
		activeSelfRaw = value;
		if (was != activeInHierarchy) { if (value) EngineHost.Activate(this); else EngineHost.Deactivate(this); }
	}

	internal Component Attach(Component c)
	{
		c.gameObjectRaw = this;
		components.Add(c);
		if (c is MonoBehaviour m) EngineHost.behaviours.Add(m);
		return c;
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type)
	{
		if (typeof(Transform).IsAssignableFrom(type)) return transform;
		foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			foreach (var t in r.types) if (!components.Exists(c => !c.destroyed && t.IsInstanceOfType(c))) AddComponent(t);
		var added = Attach((Component)Activator.CreateInstance(type, true));
		EngineHost.Defaults(added, 0);
		if (added is MonoBehaviour m && EngineHost.hold == 0 && InScene && activeInHierarchy) EngineHost.Wake(m);
		return added;
	}

	public T GetComponent<T>()
	{
		foreach (var c in components) if (!c.destroyed && c is T t) return t;
		return default;
	}
	internal List<T> GetComponents<T>()
	{
		var l = new List<T>();
		foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t);
		return l;
	}
	public T GetComponentInChildren<T>(bool includeInactive = false)
	{
		var a = GetComponentsInChildren<T>(includeInactive);
		return a.Length > 0 ? a[0] : default;
	}
	public T[] GetComponentsInChildren<T>(bool includeInactive = false)
	{
		var l = includeInactive || activeInHierarchy ? GetComponents<T>() : new List<T>();
		foreach (var c in transform.children) l.AddRange(c.gameObject.GetComponentsInChildren<T>(includeInactive));
		return l.ToArray();
	}
	/// <summary>
	/// Returns components on inactive objects too, unlike Unity, which by default skips inactive
	/// objects.
	/// </summary>
	public T GetComponentInParent<T>()
	{
		var c = GetComponent<T>();
		return c != null || transform.parent == null ? c : transform.parent.gameObject.GetComponentInParent<T>();
	}

	/// <summary>
	/// A tag that is not defined gives an empty array in this stub, while Unity throws.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag)
		=> EngineHost.objects.FindAll(g => g.InScene && g.tag == tag && g.activeInHierarchy).ToArray();

	public void SendMessage(string methodName)
	{
		foreach (var c in components.ToArray()) if (c is MonoBehaviour m && !m.destroyed) EngineHost.Send(m, methodName);
	}
}
