// Not Unity API: the engine stand-in's host side (scenes, prefabs, frames, input, messages, coroutines, 2D physics).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine;

public static class EngineHost
{
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
	internal static readonly List<Object> others = new List<Object>(), pendingDestroy = new List<Object>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
	internal static readonly List<Timer> timers = new List<Timer>();
	internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
	static readonly List<KeyCode> nextKeys = new List<KeyCode>();
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	static HashSet<long> touching = new HashSet<long>();
	internal static int hold, assetDepth, frame;
	internal static double now, fixedTime;
	internal static string activeScene = "", pendingScene;
	internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();
	internal class Timer { public MonoBehaviour owner; public string method; public double at; public float rate; }

	public static event Action FrameStarted, Resetting;
	public static bool QuitRequested { get; internal set; }
	public static IEnumerable<GameObject> Roots => objects.Where(g => g.InScene && g.transform.parent == null).ToList();

	public static void RegisterScene(string name, Action build) => scenes[name] = build;
	internal static bool HasScene(string name) => scenes.ContainsKey(name);
	public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;
	public static T Asset<T>(Func<T> build)
	{
		assetDepth++;
		try { return build(); } finally { assetDepth--; }
	}

	public static void LoadScene(string name)
	{
		if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered."); return; }
		foreach (var g in Roots) if (!g.keep) Kill(g);
		activeScene = name;
		hold++;
		try { build(); } catch (Exception e) { LogException(e); } finally { hold--; }
		foreach (var g in objects.ToArray()) Activate(g);
	}

	public static void Step(float dt)
	{
		try { FrameStarted?.Invoke(); } catch (Exception e) { LogException(e); }
		if (pendingScene != null)
		{
			string s = pendingScene;
			pendingScene = null;
			LoadScene(s);
			foreach (var op in pendingOps) op.isDone = true;
			pendingOps.Clear();
		}
		keys.UnionWith(nextKeys);
		var pressed = nextKeys.ToArray();
		nextKeys.Clear();
		frame++;
		Time.time = (float)(now += dt);
		Time.deltaTime = dt;
		Each(null);
		for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
		{
			Time.deltaTime = Time.fixedDeltaTime;
			Each("FixedUpdate");
			Physics();
		}
		Time.deltaTime = dt;
		Each("Update");
		foreach (var c in coroutines.ToArray())
			if (!c.done && c.frame < frame && (c.kind == 0 || c.kind == 1 && now >= c.at - 1e-7)) Advance(c);
		foreach (var t in timers.ToArray())
			for (; !t.owner.destroyed && timers.Contains(t) && now >= t.at - 1e-7; t.at += t.rate)
			{
				Send(t.owner, t.method);
				if (t.rate <= 0) timers.Remove(t);
			}
		timers.RemoveAll(t => t.owner.destroyed);
		Each("LateUpdate");
		// OnGUI runs once for each pressed key with a KeyDown event, or once with Repaint when no
		// key was pressed, while Unity also sends Layout events and a Repaint every frame.
		foreach (var k in pressed) { Event.current = new Event { type = EventType.KeyDown, keyCode = k }; Each("OnGUI"); }
		if (pressed.Length == 0) { Event.current = new Event { type = EventType.Repaint }; Each("OnGUI"); }
		foreach (var c in coroutines.ToArray()) if (!c.done && c.kind == 2) Advance(c);
		coroutines.RemoveAll(c => c.done);
		while (pendingDestroy.Count > 0)
		{
			var list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (var o in list) Kill(o);
		}
		objects.RemoveAll(g => g.destroyed);
		behaviours.RemoveAll(m => m.destroyed);
		keys.Clear();
	}

	// A per-frame message (null: Start only) to every enabled behaviour on an active scene object, Start first.
	static void Each(string message)
	{
		foreach (var m in behaviours.ToArray())
		{
			if (!m.isOn || m.destroyed) continue;
			if (!m.started) { m.started = true; Send(m, "Start"); if (!m.isOn || m.destroyed) continue; }
			if (message != null) Send(m, message);
		}
	}

	public static void KeyDown(KeyCode key) => nextKeys.Add(key);

	public static void Focus(bool focused)
	{
		foreach (var m in behaviours.ToArray())
			if (m.isOn && !m.destroyed) { Send(m, "OnApplicationFocus", focused); Send(m, "OnApplicationPause", !focused); }
	}

	public static void Click(GameObject go)
	{
		var e = Pointer(go, go == null ? Vector2.zero : go.transform.position);
		if (e == null) return;
		Exec<IPointerEnterHandler>(go, h => h.OnPointerEnter(e));
		Exec<IPointerDownHandler>(go, h => h.OnPointerDown(e));
		Exec<IPointerUpHandler>(go, h => h.OnPointerUp(e));
		Exec<IPointerClickHandler>(go, h => h.OnPointerClick(e));
	}
	public static void PointerDown(GameObject go, Vector2 screenPos) { var e = Pointer(go, screenPos); if (e != null) Exec<IPointerDownHandler>(go, h => h.OnPointerDown(e)); }
	public static void Drag(GameObject go, Vector2 screenPos) { var e = Pointer(go, screenPos); if (e != null) Exec<IDragHandler>(go, h => h.OnDrag(e)); }
	public static void PointerUp(GameObject go, Vector2 screenPos) { var e = Pointer(go, screenPos); if (e != null) Exec<IPointerUpHandler>(go, h => h.OnPointerUp(e)); }
	static PointerEventData Pointer(GameObject go, Vector2 pos)
		=> go != null && go.InScene && go.activeInHierarchy ? new PointerEventData(EventSystem.current) { position = pos } : null;

	internal static void Exec<T>(GameObject go, Action<T> call)
	{
		if (go == null) return;
		foreach (var c in go.components.ToArray())
			if (c is T h && c is MonoBehaviour m && m.isOn && !m.destroyed)
				try { call(h); } catch (Exception e) { LogException(e); }
	}

	public static void Reset(int seed = 1)
	{
		Resetting?.Invoke();
		foreach (var g in Roots) Kill(g);
		foreach (var g in objects) MarkDestroyed(g);
		foreach (var o in others) o.destroyed = true;
		objects.Clear(); behaviours.Clear(); others.Clear(); pendingDestroy.Clear(); coroutines.Clear(); timers.Clear();
		keys.Clear(); nextKeys.Clear(); scenes.Clear(); prefabs.Clear(); touching.Clear(); pendingOps.Clear(); Physics2D.ignored.Clear();
		pendingScene = null; activeScene = ""; QuitRequested = false;
		now = fixedTime = frame = 0;
		Time.time = Time.deltaTime = 0;
		Event.current = null;
		Screen.SetResolution(1920, 1080, true);
		PlayerPrefs.loaded = false;
		Random.InitState(seed);
	}

	// Messages: the most derived method of that name, public or not, called by reflection.
	internal static void Send(MonoBehaviour target, string message, object arg = null)
	{
		var key = (target.GetType(), message);
		if (!methods.TryGetValue(key, out var m))
		{
			for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == message);
			methods[key] = m;
		}
		if (m == null) return;
		try { if (m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }) is IEnumerator it) target.StartCoroutine(it); }
		catch (Exception e) { LogException(e); }
	}

	internal static void LogException(Exception e)
	{
		if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
		Debug.LogError(e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
	}

	internal static void Wake(MonoBehaviour m)
	{
		if (m.destroyed) return;
		if (!m.awoken) { m.awoken = true; Send(m, "Awake"); if (m.destroyed || !m.gameObject.activeInHierarchy) return; }
		if (m.enabled && !m.isOn) { m.isOn = true; Send(m, "OnEnable"); }
	}

	internal static void Activate(GameObject g)
	{
		if (hold > 0 || !g.InScene || !g.activeInHierarchy) return;
		foreach (var c in g.components.ToArray())
			if (c is MonoBehaviour m) { Wake(m); if (!g.InScene || !g.activeInHierarchy) return; }
		foreach (var t in g.transform.children.ToArray()) Activate(t.gameObject);
	}

	internal static void Deactivate(GameObject g)
	{
		foreach (var c in g.components.ToArray()) if (c is MonoBehaviour m) Disable(m);
		foreach (var t in g.transform.children.ToArray()) Deactivate(t.gameObject);
	}

	static void Disable(MonoBehaviour m)
	{
		foreach (var r in coroutines) if (r.owner == m) r.done = true;
		if (m.isOn) { m.isOn = false; Send(m, "OnDisable"); }
	}

	internal static void EnabledChanged(MonoBehaviour m)
	{
		if (!m.enabled && m.isOn) { m.isOn = false; Send(m, "OnDisable"); }
		else if (m.enabled && hold == 0 && m.gameObject.InScene && m.gameObject.activeInHierarchy) Wake(m);
	}

	internal static void Kill(Object o)
	{
		if (o.destroyed || o is Transform) return;
		if (o is GameObject g)
		{
			if (g.InScene)
			{
				Deactivate(g);
				SendDestroy(g);
			}
			MarkDestroyed(g);
			g.transform.SetParentRaw(null);
			return;
		}
		if (o is MonoBehaviour m)
		{
			Disable(m);
			if (m.awoken) Send(m, "OnDestroy");
		}
		o.destroyed = true;
		(o as Component)?.gameObject.components.Remove((Component)o);
	}

	static void SendDestroy(GameObject g)
	{
		foreach (var c in g.components.ToArray()) if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
		foreach (var t in g.transform.children.ToArray()) SendDestroy(t.gameObject);
	}

	static void MarkDestroyed(GameObject g)
	{
		g.destroyed = true;
		foreach (var c in g.components) c.destroyed = true;
		foreach (var t in g.transform.children) MarkDestroyed(t.gameObject);
	}

	internal static void Advance(Coroutine c)
	{
		bool more;
		try { more = c.routine.MoveNext(); } catch (Exception e) { LogException(e); more = false; }
		if (!more || c.done || c.owner.destroyed) { c.done = true; return; }
		c.frame = frame;
		var y = c.routine.Current;
		// Any yield other than WaitForSeconds or WaitForEndOfFrame, including a nested Coroutine
		// or an AsyncOperation, resumes on the next frame, while Unity waits for that coroutine or
		// operation to finish.
		c.kind = y is WaitForSeconds ? 1 : y is WaitForEndOfFrame ? 2 : 0;
		if (y is WaitForSeconds w) c.at = now + w.seconds;
	}

	// The serializer's defaults: null serialized strings, arrays, lists and plain [Serializable] objects get created.
	internal static void Defaults(object o, int depth)
	{
		foreach (var f in Object.Fields(o.GetType()))
		{
			Type t = f.FieldType;
			if (depth > 7 || f.GetValue(o) != null || !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
			bool plain = Object.IsPlainSerializable(t) && t.GetConstructor(Type.EmptyTypes) != null;
			object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
				: plain || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : null;
			f.SetValue(o, v);
			if (plain) Defaults(v, depth + 1);
		}
	}

	// 2D physics after a fixed step: axis-aligned boxes on layers that collide; an enter message to both objects once per contact.
	static void Physics()
	{
		var cols = new List<Collider2D>();
		foreach (var g in objects.ToArray())
			if (g.InScene && g.activeInHierarchy)
			{
				foreach (var rb in g.GetComponents<Rigidbody>()) g.transform.position += rb.velocity * Time.fixedDeltaTime;
				cols.AddRange(g.GetComponents<Collider2D>().Where(c => c.enabled));
			}
		var overlapping = new HashSet<long>();
		var enter = new List<(Collider2D, Collider2D)>();
		foreach (var a in cols)
			if (a.GetComponent<Rigidbody2D>() != null)
				foreach (var b in cols)
				{
					long key = Math.Min(a.id, b.id) * (1L << 32) + Math.Max(a.id, b.id);
					// Overlapping solid colliders are never pushed apart or slowed here; each pair
					// only gets the enter message, while Unity's solver separates them.
					if (a.gameObject != b.gameObject && a.Overlaps(b) && !Physics2D.Ignores(a.gameObject, b.gameObject) && overlapping.Add(key) && !touching.Contains(key)) enter.Add((a, b));
				}
		touching = overlapping;
		// Only enter messages are sent here, never the Stay or Exit messages that Unity sends
		// while a contact lasts and when it ends.
		foreach (var (a, b) in enter)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			SendAll(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b));
			SendAll(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D(a));
		}
	}

	static void SendAll(GameObject g, string message, object arg)
	{
		foreach (var c in g.components.ToArray()) if (c is MonoBehaviour m && m.awoken && !m.destroyed) Send(m, message, arg);
	}
}
