// Stand-in for Odin Inspector's Sirenix.OdinInspector types the scripts use (inspector-only).
using System;
using UnityEngine;

namespace Sirenix.OdinInspector;

public class SerializedMonoBehaviour : MonoBehaviour { }
public class SerializedScriptableObject : ScriptableObject { }
public sealed class OnValueChangedAttribute : Attribute
{
	public OnValueChangedAttribute(string action, bool includeChildren = false) { }
}
