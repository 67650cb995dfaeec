/*
 * Runs the game without a window from typed commands and returns the text each one prints. The
 * constructor resets the engine with a seed, has Scenes register every prefab and scene builder,
 * loads Start and steps one frame. Run trims a command and Do turns it into engine input (clicks,
 * keys, joystick drags, slider values, focus changes), into actions of simulated network peers, or
 * into Show, which prints a snapshot of menus, HUD, players, camera, obstacles, audio and network.
 * Capture redirects Console for each call, so whatever the game and these methods print is
 * returned as one string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Unity's player for the game: builds its scenes and prefabs, loads Start, runs typed commands (Usage).
/// </summary>
public class ExampleHost
{
	/// <summary>
	/// Printed for an unknown command and for peer commands whose number is missing or not an
	/// integer.
	/// </summary>
	public const string Usage = "commands: wait S | click NAME | key KEY | drag NAME X | release NAME | slide NAME V | pause | resume | peer join|leave|crash N | peer echo N I | peer at N X Y | show | quit";
	/// <summary>
	/// One frame at 60 per second; "wait 1.5" runs round(1.5 × 60) = 90 steps of this length.
	/// </summary>
	const float Frame = 1f / 60;

	/// <summary>What was printed while the Start scene loaded.</summary>
	public string StartOutput { get; }
	/// <summary>
	/// The program stops reading input once this is true.
	/// </summary>
	public bool Ended => EngineHost.QuitRequested;

	public ExampleHost(int seed = 1)
	{
		// Reset runs first so the scene and prefab registrations made by new Scenes() go into a
		// fresh engine; both must exist before Start is loaded, and one frame is stepped so the
		// scene's first update has run before the output is taken.
		StartOutput = Capture(() =>
		{
			EngineHost.Reset(seed);
			Application.version = "1.0";
			new Scenes();
			EngineHost.LoadScene("Start");
			EngineHost.Step(Frame);
		});
	}

	public string Run(string command) => Capture(() => Do(command.Trim()));

	static string Capture(Action action)
	{
		// Console.Out is restored in finally, so a failing command still returns its partial
		// output plus the error line and later writes reach the real console.
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { action(); }
		catch (Exception e)
		{
			// Exceptions raised through reflective invocation arrive wrapped, so one level is
			// unwrapped to show the real type and message; only the first line of the stack trace
			// is kept.
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			P("Error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	static void P(string line) => Console.WriteLine(line);
	/// <summary>
	/// Invariant culture makes "0.5" parse the same in every locale; N prints two decimals, e.g.
	/// 3.14159 as "3.14".
	/// </summary>
	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
	static string N(float f) => f.ToString("0.00", CultureInfo.InvariantCulture);

	void Do(string line)
	{
		// Only the first space splits: "drag Joystick 0.5" gives arg "Joystick 0.5", then name
		// "Joystick" and value "0.5" from its last space. Commands taking a whole name use arg, so
		// "click Play again" finds the button named "Play again".
		var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		var arg = words.Length > 1 ? words[1].Trim() : "";
		var last = arg.LastIndexOf(' ');
		var name = last < 0 ? arg : arg.Substring(0, last);
		var value = last < 0 ? "" : arg.Substring(last + 1);
		switch (words[0])
		{
			case "wait":
				// "wait 0" or a negative time steps nothing, and the loop stops early once a quit
				// is requested.
				for (int i = (int)Math.Round(Num(arg) * 60); i > 0 && !Ended; i--) EngineHost.Step(Frame);
				break;
			// Matches any active object with a pointer-down handler, which includes every Button.
			case "click": With<IPointerDownHandler>(arg, (go, _) => EngineHost.Click(go)); break;
			case "key":
				// Parsed ignoring case, so "key space" gives KeyCode.Space; an unknown name
				// throws, and Capture prints it as an Error line. The frame after it lets the
				// game's update see the key.
				EngineHost.KeyDown(Enum.Parse<KeyCode>(arg, true));
				EngineHost.Step(Frame);
				break;
			// drag takes its strength from the last word; release uses the whole argument as the
			// name.
			case "drag": Stick(name, Num(value), true); break;
			case "release": Stick(arg, 0, false); break;
			// Setting Slider.value raises onValueChanged, so a slider built by Build.Slide also
			// updates its FloatSetting.
			case "slide": With<Slider>(name, (_, s) => s.value = Num(value)); break;
			case "pause": EngineHost.Focus(false); break;
			case "resume": EngineHost.Focus(true); break;
			case "peer": Peer(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
			case "show": Show(); break;
			case "quit": Application.Quit(); break;
			default: P(Usage); break;
		}
	}

	static IEnumerable<GameObject> Scene => Active(EngineHost.Roots);

	/// <summary>Acts on the active scene object of that name that has a T.</summary>
	static void With<T>(string name, Action<GameObject, T> action)
	{
		// Takes the first active object in depth-first order whose name matches exactly and which
		// carries a T.
		var go = Scene.FirstOrDefault(g => g.name == name && g.GetComponent<T>() != null);
		if (go == null) P("no active " + typeof(T).Name + " named " + name);
		else action(go, go.GetComponent<T>());
	}

	static void Stick(string name, float x, bool press) => With<Joystick>(name, (go, j) =>
	{
		// Presses at the stick's own position, then drags x radii to the right, the radius being
		// half the background's width. With the 100-wide background built for Game, "drag Joystick
		// 0.5" gives radius 50 and a drag to p0 + (25, 0), a horizontal input of 25 / 50 = 0.5.
		// Release lifts the pointer at p0, which zeroes the input.
		var p0 = (Vector2)go.transform.position;
		var radius = ((RectTransform)Get(j, "background")).sizeDelta.x / 2;
		if (!press) EngineHost.PointerUp(go, p0);
		else
		{
			EngineHost.PointerDown(go, p0);
			EngineHost.Drag(go, p0 + new Vector2(x * radius, 0));
		}
	});

	static void Peer(string[] a)
	{
		int n = 0;
		// A missing or non-integer peer number replaces the words with one empty word, so the
		// switch falls to default and prints Usage; "peer join x" does this.
		if (a.Length < 2 || !int.TryParse(a[1], out n)) a = new[] { "" };
		switch (a[0])
		{
			case "join": P("peer " + n + (PhotonPeers.Join(n) ? " joined" : " could not join")); break;
			case "leave": PhotonPeers.Leave(n); break;
			case "crash":
				if (GameManager.Instance == null) P("no game running");
				else PhotonPeers.SendRpc(n, GameManager.GetPhotonView(), "OnPlayerCrashed", PhotonPeers.Get(n));
				break;
			// A missing payload word makes a[2] throw, which Capture reports as an Error line.
			case "echo": PhotonPeers.SendEvent(n, 69, int.Parse(a[2])); break;
			// Sends peer n's position as (X, Y, 0) for its object named "Peer n".
			case "at": PhotonPeers.Serialize(n, new Vector3(Num(a[2]), Num(a[3]), 0), Quaternion.identity, "Peer " + n); break;
			default: P(Usage); break;
		}
	}

	static string TextOf(GameObject go)
	{
		var tmp = go.GetComponent<TextMeshProUGUI>();
		// A TextMeshPro component takes precedence over a legacy Text; a disabled one counts as no
		// text.
		if (tmp != null) return tmp.enabled ? tmp.text : null;
		var t = go.GetComponent<Text>();
		return t != null && t.enabled ? t.text : null;
	}

	/// <summary>
	/// Trailing carriage returns and blank lines are dropped, so "a\r\n\nb" gives ["a", "b"].
	/// </summary>
	static string[] Lines(string text) => text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l != "").ToArray();

	/// <summary>
	/// A button's label is left out of the text lines so it isn't printed a second time after the
	/// button.
	/// </summary>
	static bool IsLabel(GameObject go) => go.transform.parent != null && go.transform.parent.GetComponent<Button>() != null;

	static void Show()
	{
		P("scene: " + SceneManager.GetActiveScene().name);
		var selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		var menus = Singleton<MenuManager>.Instance;
		bool top = true;
		// The first entry of menuStack is marked as top; a hidden menu is listed by name only,
		// because Active yields nothing under an inactive object.
		foreach (var menu in menus == null ? new Menu[0] : menus.menuStack.ToArray())
		{
			if (menu == null) continue;
			P("menu: " + menu.GetType().Name + (top ? " (top)" : "") + (menu.gameObject.activeSelf ? "" : " (hidden)"));
			top = false;
			foreach (var go in Active(new[] { menu.gameObject }))
			{
				var text = IsLabel(go) ? null : TextOf(go);
				if (go.GetComponent<Button>() != null)
				{
					var label = go.GetComponentInChildren<TextMeshProUGUI>();
					// A label coloured Yellow is how the selection highlight set by
					// ButtonFXHandler shows up.
					P("  button: " + go.name + (go == selected ? " [selected]" : "") + (label != null && label.color.Equals(Yellow) ? " color=yellow" : ""));
				}
				else if (go.GetComponent<Slider>() != null) P("  slider: " + go.name + " " + N(go.GetComponent<Slider>().value));
				else if (!string.IsNullOrEmpty(text)) P("  text: " + string.Join(" / ", Lines(text)));
			}
		}

		// Everything outside the MenuManager's hierarchy is reported as HUD and world, and the
		// typed lists below are drawn from this set.
		var scene = Scene.Where(go => go.GetComponentInParent<MenuManager>() == null).ToList();
		foreach (var go in scene)
		{
			var text = IsLabel(go) ? null : TextOf(go);
			if (go.GetComponent<Button>() != null || go.GetComponent<TouchButton>() != null) P("hud: button " + go.name);
			else if (string.IsNullOrEmpty(text)) continue;
			else if (Lines(text).Length == 1) P("hud: text " + go.name + ": " + Lines(text)[0]);
			else P("hud: text " + go.name + ":\n  " + string.Join("\n  ", Lines(text)));
		}

		T[] All<T>() where T : Component => scene.Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
		foreach (var c in All<Countdown>())
		{
			var sprite = ((Image)Get(c, "image")).sprite;
			P("countdown: " + (sprite == null ? "-" : sprite.name));
		}
		var icon = All<EffectIcon>().FirstOrDefault();
		// The fill of the first EffectIcon is shown as a whole percent, e.g. 0.456 as "46%", next
		// to whichever effect the player line reports.
		var percent = icon == null ? "" : " " + Math.Round((float)Get(icon, "percentage") * 100) + "%";
		foreach (var p in All<Player>())
		{
			var pos = p.transform.position;
			// Dead comes first (won if playerHasWon is set), then crashed, then paused shown as
			// waiting; anything else is running.
			var state = (bool)Get(p, "isDead") ? ((bool)Get(p, "playerHasWon") ? "won" : "dead")
				: p.HasCrashed ? "crashed" : (bool)Get(p, "paused") ? "waiting" : "running";
			var active = (Effect)Get(p, "activeEffect");
			var queued = (Effect)Get(p, "queuedEffect");
			var effect = active != null ? active.name + percent + " active" : queued != null ? queued.name + percent + " queued" : "none";
			var view = p.GetComponent<PhotonView>();
			// Runners owned by other peers show the owner's nickname and their body material; the
			// local runner shows neither.
			var owner = view.IsMine ? "" : $" [{view.Owner.NickName}] material={((Renderer)Get(p, "bodyRenderer")).material?.name}";
			P($"player: {p.name}{owner} x={N(pos.x)} y={N(pos.y)} score={p.Score.Total} rank={p.Score.Rank} state={state} effect={effect}");
		}
		var cam = Camera.main == null ? 0 : Camera.main.transform.position.x;
		foreach (var f in All<CameraFollow>()) P($"camera: x={N(cam)} target={(f.target == null ? "none" : f.target.name)}");
		// Obstacles and pickups count as on screen within 30 units horizontally of the camera,
		// whose x is taken as 0 when there is no main camera.
		bool OnScreen(Component c) => Math.Abs(c.transform.position.x - cam) < 30;
		// The obstacle's x comes from the marker's parent, the obstacle root, and the gap height
		// from the marker's own y.
		foreach (var m in All<ObstacleMarker>().Where(OnScreen)) P($"obstacle: {m.Id} x={N(m.transform.parent.position.x)} gap={N(m.transform.position.y)}");
		foreach (var e in All<EchoPickup>().Where(e => OnScreen(e) && e.GetComponent<SpriteRenderer>().enabled))
			P($"pickup: {e.name} x={N(e.transform.position.x)} y={N(e.transform.position.y)}");
		foreach (var j in All<Joystick>()) P($"joystick: {j.name} h={N(j.Horizontal)} v={N(j.Vertical)}");

		// Audio's private static instance is read directly; nothing is printed for audio when it
		// is null.
		var audio = (Audio)typeof(Audio).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		if (audio != null)
		{
			var music = (AudioSource)Get(audio, "musicSource");
			var sound = (AudioSource)Get(audio, "soundSource");
			// The played lists are cleared after each show, so the next show lists only the sounds
			// played since.
			var played = sound.Played.Count == 0 ? "none" : string.Join(",", sound.Played);
			P($"audio: music={(music.isPlaying && music.clip != null ? music.clip.name : "none")} volume={N(music.volume)} sound volume={N(sound.volume)} played={played}");
			music.Played.Clear();
			sound.Played.Clear();
		}

		var room = PhotonNetwork.CurrentRoom;
		P($"network: connected={PhotonNetwork.IsConnected} room={(room == null ? "none" : room.Name)} players={(room == null ? 0 : room.PlayerCount)} master={PhotonNetwork.IsMasterClient}");
		if (PhotonPeers.Received.Count > 0) P("peers got: " + string.Join(", ", PhotonPeers.Received));
		// Received messages are cleared in the same way, so each show reports only what arrived
		// since the last.
		PhotonPeers.Received.Clear();
	}
}
