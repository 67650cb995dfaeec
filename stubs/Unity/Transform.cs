// Stand-in for Unity's Transform and RectTransform (screen space = world space, scale ignored).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	[NonSerialized] Transform parentRaw;
	[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

	public Transform parent { get => parentRaw; set => SetParent(value); }
	internal Transform root => parentRaw == null ? this : parentRaw.root;
	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];

	public Vector3 position
	{
		get => parentRaw == null ? localPosition : parentRaw.position + parentRaw.rotation * localPosition;
		set => localPosition = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * (value - parentRaw.position);
	}
	public Quaternion rotation
	{
		get => parentRaw == null ? localRotation : parentRaw.rotation * localRotation;
		set => localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
	public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

	public void SetParent(Transform p) => SetParent(p, true);
	public void SetParent(Transform p, bool worldPositionStays)
	{
		Vector3 pos = position;
		Quaternion rot = rotation;
		bool was = gameObject.activeInHierarchy;
		SetParentRaw(p);
		if (worldPositionStays) { position = pos; rotation = rot; }
		if (was && !gameObject.activeInHierarchy) EngineHost.Deactivate(gameObject);
		if (!was) EngineHost.Activate(gameObject);
	}

	/// <summary>
	/// Nothing here stops parenting a transform under itself or its own child; Unity refuses such a
	/// parent.
	/// </summary>
	internal void SetParentRaw(Transform p)
	{
		parentRaw?.children.Remove(this);
		parentRaw = p;
		p?.children.Add(this);
	}
}

public class RectTransform : Transform
{
	public Vector2 sizeDelta = new Vector2(100, 100);
	/// <summary>
	/// Equals the local position here, ignoring the anchors and pivot that Unity's value depends
	/// on.
	/// </summary>
	public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
}
