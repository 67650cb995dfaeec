// Stand-in for Unity's ScriptableObject, Material, Sprite, AudioClip and Resources (from the callers).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class ScriptableObject : Object
{
	public static T CreateInstance<T>() where T : ScriptableObject
	{
		var o = (T)Activator.CreateInstance(typeof(T), true);
		EngineHost.Defaults(o, 0);
		return o;
	}
}

public class Material : Object
{
	public Vector2 mainTextureOffset;
	List<string> floatNames = new List<string>();
	List<float> floatValues = new List<float>();
	public float GetFloat(string name) { int i = floatNames.IndexOf(name); return i < 0 ? 0 : floatValues[i]; }
	public void SetFloat(string name, float value)
	{
		int i = floatNames.IndexOf(name);
		if (i < 0) { floatNames.Add(name); floatValues.Add(value); } else floatValues[i] = value;
	}
}

public class Sprite : Object { }
public class AudioClip : Object { }

public static class Resources
{
	/// <summary>
	/// Only paths registered as prefabs load, as GameObjects; any other path or asset type gives
	/// null.
	/// </summary>
	public static T Load<T>(string path) where T : Object => EngineHost.prefabs.TryGetValue(path, out var g) ? g as T : null;
}
