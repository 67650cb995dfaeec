/*
 * Creates GameObjects, components and assets in code and writes private serialized fields through
 * reflection, so the scene and prefab builders read as chains of calls. Set and Get find a field
 * by name on the object's type or any base type, and Set returns the object so several fields can
 * be set in one expression. Go, Add and Rect create objects under a parent, and Btn, Slide,
 * Setting and Effect combine these into the UI and asset shapes the builders use again and again.
 * Active walks the live hierarchy for the host's lookups by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The shapes that repeat in the scenes and prefabs, as the editor would make them.
/// </summary>
public static class Build
{
	/// <summary>
	/// DeclaredOnly limits each GetField call to a single type, so Field climbs the BaseType chain
	/// itself and the most derived declaration of a name wins; private fields of a base type are
	/// only found this way.
	/// </summary>
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	/// <summary>
	/// Yellow is also the colour ExampleHost compares a button label against to report it as
	/// highlighted.
	/// </summary>
	public static readonly Color White = new Color(1, 1, 1, 1), Yellow = new Color(1, 1, 0, 1);

	static FieldInfo Field(object o, string name)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, Fields);
			if (f != null) return f;
		}
		// A name that no type in the chain declares fails here when the object is built, not later
		// when the field would be read.
		throw new MissingFieldException(o.GetType().Name, name);
	}

	/// <summary>Sets a serialized field, private or inherited, as the inspector does.</summary>
	public static T Set<T>(this T o, string field, object value)
	{
		// Returns the same object so calls chain, e.g. handler.Set("defaultColor",
		// White).Set("selectedColor", Yellow); the value is boxed and must suit the field's type
		// or SetValue throws.
		Field(o, field).SetValue(o, value);
		return o;
	}

	public static object Get(object o, string field) => Field(o, field).GetValue(o);

	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		// worldPositionStays is false, so the child keeps a local position of zero under its
		// parent, as it would when placed in the editor.
		if (parent != null) go.transform.SetParent(parent, false);
		// The object is deactivated after parenting, so components added to it later wait for its
		// activation before they wake.
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();

	public static GameObject At(this GameObject go, float x, float y, float z = 0)
	{
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return box;
	}

	public static RectTransform Rect(string name, Transform parent, float w, float h)
	{
		var rect = Add<RectTransform>(name, parent);
		rect.sizeDelta = new Vector2(w, h);
		return rect;
	}

	public static Text Txt(string name, Transform parent, string text)
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static TextMeshProUGUI Tmp(string name, Transform parent, string text)
	{
		var t = Add<TextMeshProUGUI>(name, parent);
		t.text = text;
		t.color = White;
		return t;
	}

	/// <summary>A menu button named by its label, bound to a method as its prefab binds it.</summary>
	public static Button Btn(string label, Transform parent, UnityAction onClick)
	{
		var b = Add<Button>(label, parent);
		// Every menu button gets the same set of components; the label is a child so the handler's
		// GetComponentInChildren finds it.
		b.gameObject.AddComponent<EventTrigger>();
		b.gameObject.AddComponent<ButtonSoundEffects>();
		b.gameObject.AddComponent<ButtonFXHandler>().Set("defaultColor", White).Set("selectedColor", Yellow);
		Tmp("Label", b.transform, label);
		// A null action leaves the button unbound, as with the Start and Search party buttons.
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Slider Slide(string name, Transform parent, FloatSetting setting)
	{
		var s = Add<Slider>(name, parent);
		// The slider starts at the setting's current value and writes every change back, so
		// setting the slider's value is enough to change the setting.
		s.value = setting.Value;
		s.onValueChanged.AddListener(v => setting.Value = v);
		return s;
	}

	public static Sprite Blank(string name) => new Sprite { name = name };

	public static Material Mat(string name) => new Material { name = name };

	public static T Asset<T>(string name) where T : ScriptableObject
	{
		var a = ScriptableObject.CreateInstance<T>();
		a.name = name;
		return a;
	}

	/// <summary>
	/// The default goes in boxed as given: 1f for a FloatSetting, the int 1 for a
	/// ResolutionSetting.
	/// </summary>
	public static T Setting<T>(string name, object defaultValue) where T : ScriptableObject => Asset<T>(name).Set("defaultValue", defaultValue);

	public static T Effect<T>(string name) where T : Effect
	{
		var e = Asset<T>(name);
		// Each effect gets two separate blank sprites, e.g. "Dizzy" and "Dizzy icon".
		e.Icon = Blank(name);
		e.UiIcon = Blank(name + " icon");
		return e;
	}

	/// <summary>One blank clip per enum value, named after it.</summary>
	public static Dictionary<E, AudioClip> Clips<E>() where E : struct, Enum => Enum.GetValues<E>().ToDictionary(e => e, e => new AudioClip { name = e.ToString() });

	/// <summary>The scene objects under the given ones, depth first, active ones only.</summary>
	public static IEnumerable<GameObject> Active(IEnumerable<GameObject> roots)
	{
		foreach (var go in roots)
		{
			// An inactive object is skipped along with its whole subtree, since none of its
			// children is active in the hierarchy.
			if (go == null || !go.activeInHierarchy) continue;
			yield return go;
			var t = go.transform;
			// Children come right after their parent, in child order, so the first match found is
			// the earliest in a depth-first walk.
			foreach (var c in Active(Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject))) yield return c;
		}
	}
}
