// Stand-in for Unity's Input, KeyCode, Event and EventType (keys fed by EngineHost.KeyDown).
namespace UnityEngine;

public enum KeyCode
{
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304, Mouse0 = 323
}

public static class Input
{
	public static bool GetKeyDown(KeyCode key) => EngineHost.keys.Contains(key);
	public static bool anyKeyDown => EngineHost.keys.Count > 0;
	public static bool GetButtonDown(string buttonName)
		=> buttonName == "Jump" ? GetKeyDown(KeyCode.Space) : buttonName == "Cancel" && GetKeyDown(KeyCode.Escape);
	/// <summary>
	/// Always false in this stub, while Unity reports whether the button went down this frame.
	/// </summary>
	public static bool GetMouseButtonDown(int button) => false;
	/// <summary>
	/// Only the arrow keys pressed this frame count here, with no smoothing, unlike Unity's input
	/// axis.
	/// </summary>
	public static float GetAxis(string axisName)
		=> axisName == "Horizontal" ? (GetKeyDown(KeyCode.RightArrow) ? 1 : 0) - (GetKeyDown(KeyCode.LeftArrow) ? 1 : 0) : 0;
}

public enum EventType { KeyDown = 4, KeyUp = 5, Repaint = 7 }

public class Event
{
	public static Event current { get; internal set; }
	public EventType type;
	public KeyCode keyCode;
	public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
}
