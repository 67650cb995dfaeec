// Stand-in for the Unity attributes and MissingReferenceException the scripts use.
using System;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }
/// <summary>
/// Has no order property, unlike Unity's PropertyAttribute, which exposes one to order the drawers.
/// </summary>
public abstract class PropertyAttribute : Attribute { }
public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
public sealed class ExecuteInEditMode : Attribute { }
public sealed class DisallowMultipleComponent : Attribute { }
public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute
{
	internal readonly Type[] types;
	public RequireComponent(params Type[] types) { this.types = types; }
}
public class MissingReferenceException : Exception { }
