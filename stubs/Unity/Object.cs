// Stand-in for Unity's UnityEngine.Object: name, destroyed-equals-null, Destroy, Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine;

public class Object
{
	static int lastId;
	internal readonly int id = ++lastId;
	internal bool destroyed;
	string objName = "";

	public Object() { if (!(this is Component) && !(this is GameObject)) EngineHost.others.Add(this); }

	public virtual string name { get => objName; set => objName = value; }
	public override string ToString() => name + " (" + GetType().Name + ")";
	public override bool Equals(object o) => ReferenceEquals(this, o);
	public override int GetHashCode() => id;

	static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
	public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : !Alive(a) && !Alive(b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => Alive(o);

	public static void Destroy(Object obj) { if (Alive(obj)) EngineHost.pendingDestroy.Add(obj); }
	public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineHost.Kill(obj); }
	public static void DontDestroyOnLoad(Object target)
	{
		GameObject g = target as GameObject ?? (target as Component)?.gameObject;
		// A child object keeps its whole root here; Unity warns and ignores objects that are not
		// roots.
		if (g != null) g.transform.root.gameObject.keep = true;
	}

	public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);
	public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, null);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);

	static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
	{
		if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
		var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		GameObject src = original as GameObject ?? (original as Component)?.gameObject;
		if (src == null)
		{
			var o = (Object)Activator.CreateInstance(original.GetType(), true);
			map[original] = o;
			CopyFields(original, o, map);
			o.name = original.name + "(Clone)";
			return (T)o;
		}
		EngineHost.hold++;
		GameObject copy;
		try
		{
			copy = CopyTree(src, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copy.name = src.name + "(Clone)";
			copy.transform.SetParent(parent, false);
			if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
		}
		finally { EngineHost.hold--; }
		EngineHost.Activate(copy);
		return (T)map[original];
	}

	static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
	{
		var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfRaw = src.activeSelf };
		map[src] = g;
		foreach (var c in src.components)
			map[c] = c is Transform ? g.transform : g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
		foreach (var child in src.transform.children)
			CopyTree(child.gameObject, map).transform.SetParentRaw(g.transform);
		return g;
	}

	/// <summary>
	/// Every instance field not marked NonSerialized is cloned here, private ones included, while
	/// Unity's Instantiate copies only public or SerializeField fields.
	/// </summary>
	internal static IEnumerable<FieldInfo> Fields(Type t)
	{
		for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
	}

	static void CopyFields(object src, object dst, Dictionary<object, object> map)
	{
		foreach (var f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
	}

	internal static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
		&& t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

	static object Remap(object v, Dictionary<object, object> map)
	{
		if (v == null || v is string || v.GetType().IsValueType) return v;
		if (map.TryGetValue(v, out var done)) return done;
		if (v is Object) return v;
		Type t = v.GetType();
		if (v is Array a)
		{
			var na = (Array)a.Clone();
			map[v] = na;
			if (!t.GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
			return na;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
		{
			var nl = (IList)Activator.CreateInstance(t);
			map[v] = nl;
			foreach (var x in (IList)v) nl.Add(Remap(x, map));
			return nl;
		}
		// Runtime listeners carry over to the clone here, retargeted when their target was copied;
		// Unity's Instantiate keeps only persistent listeners.
		if (v is UnityEventBase e)
		{
			var ne = (UnityEventBase)Activator.CreateInstance(t, true);
			map[v] = ne;
			foreach (var d in e.calls)
				ne.calls.Add(d.Target != null && map.TryGetValue(d.Target, out var nt) && nt is Object ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d);
			return ne;
		}
		if (!IsPlainSerializable(t)) return v;
		var n = RuntimeHelpers.GetUninitializedObject(t);
		map[v] = n;
		CopyFields(v, n, map);
		return n;
	}
}
