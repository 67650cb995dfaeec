/*
 * Plays the example as a player would, with one fresh ExampleHost per test. Each test feeds text
 * commands such as wait, click, key, drag, slide, peer and pause through the Run helper, then
 * matches the printed `show` text with inherited extractors such as State, X and Top. Timing rests
 * on the simulated seconds that `wait` passes, so the waits decide which phase of a countdown,
 * crash or menu animation a `show` lands in. The settings test shares state across two hosts
 * through the Prefs file, whose path stays fixed for the test instance while NewHost rebuilds the
 * game. The scene and joystick tests reach past `show` into scene objects through Find and
 * EngineHost.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing a player does, played through the example.</summary>
public class PlayTests : GameTest
{
	[Fact]
	public void Start_MainMenuVersionConnectionAndPlayerCount()
	{
		// Joining StartOutput with the first show lets the checks below match text printed at
		// start-up as well as text printed by the show.
		var s = Host.StartOutput + Show();
		Assert.Equal(("Start", "MainMenu"), (Scene(s), Top(s)));
		Assert.Matches(@"button: Solo.*\n  button: Online\n  button: Options\n  button: Quit\n", s);
		Assert.Contains("hud: text Version: 1.0", s);
		Assert.Contains("connected=False", s);
		// After nine seconds the client reports connected, yet the player count still reads 0
		// until the refresh described next.
		s = Run("wait 9", "show");
		Assert.Contains("connected=True", s);
		Assert.Equal("0", Get(s, @"Players online:\n  text: (\d+)"));
		// Refreshed at 10 s: this client is the one player on the server.
		Assert.Equal("1", Get(Run("wait 1.1", "show"), @"Players online:\n  text: (\d+)"));
	}

	[Fact]
	public void SoloRun_CountdownJumpScoreCrashAndGameOver()
	{
		// One second on the start menu, then half a second into the countdown: the Game scene is
		// loaded, the runner is still waiting and no menu is open.
		var s = Run("wait 1", "click Solo", "wait 0.5", "show");
		Assert.Equal(("Game", "waiting", null), (Scene(s), State(s), Top(s)));
		Assert.Contains("countdown: 3", s);
		Assert.Contains("countdown: 2", Run("wait 1", "show"));
		Assert.Contains("countdown: 1", Run("wait 1", "show"));
		// Up to one more second finishes the 3-2-1.
		s = Until(x => State(x) == "running", 1);
		var s1 = Run("click Jump", "wait 0.5", "show");
		Assert.True(Y(s1) > Y(s), "the jump button jumps");
		// Half a second of running adds 0.45 to 0.55 to x, so the runner advances about 1 unit a
		// second even while jumping.
		Assert.InRange(X(s1) - X(s), 0.45f, 0.55f);
		s = Play(20, x => X(x) > 11); // Space keeps it in the air
		// An obstacle counts as cleared once its x plus 0.7 lies behind the runner; just past x=11
		// only the first one, at 9.90, qualifies, since 9.90 + 0.7 = 10.6.
		int cleared = Regex.Matches(s, @"obstacle: \d+ x=(\S+)").Count(m => F(m.Groups[1].Value) + 0.7f < X(s));
		Assert.Equal(1, cleared);
		// Score is the rounded distance plus 100 for each cleared obstacle: x=11.04 with one
		// cleared gives 11 + 100 = 111.
		Assert.Equal((int)Math.Round(X(s)) + 100 * cleared, Score(s));
		Assert.Contains("hud: text Score: " + Score(s), s);
		Assert.DoesNotContain("pickup:", s);

		// Until never jumps, so the runner hits the next obstacle and goes from running to crashed
		// to dead, in that order.
		s = Until(x => State(x) != "running");
		Assert.Equal("crashed", State(s));
		Assert.Contains("Crash", s);
		s = Until(x => State(x) != "crashed");
		Assert.Equal("dead", State(s));
		// 0.85 s after the runner is dead no menu is up yet, and the game-over menu must appear
		// within the following 0.3 s.
		Assert.Null(Top(Run("wait 0.85", "show")));
		s = Until(x => Top(x) != null, 0.3);
		Assert.Equal("GameOverMenu", Top(s));
		// Length of the first text line when the menu appears, taken as empty if nothing is
		// printed yet, is the base for the typing check.
		int typed = (Get(s, @"text: (.*)") ?? "").Length;
		Assert.InRange(Get(Run("wait 0.1", "show"), @"text: (.*)").Length - typed, 1, 3); // typed out, a letter each 0.05 s
		s = Run("wait 0.6", "show");
		Assert.Contains("text: GAME OVER", s);
		Assert.DoesNotContain("VICTORY", s);
	}

	[Fact]
	public void GameOverMenu_BackIgnoredLeaveAsksFirst()
	{
		Solo();
		// Solo without jumping crashes well inside 15 s, and Escape on the game-over menu then
		// changes nothing.
		Assert.Equal("GameOverMenu", Top(Until(x => Top(x) != null, 15)));
		Assert.Equal("GameOverMenu", Top(Run("key Escape", "show")));
		// Leave opens a confirmation above the game-over menu, which stays stacked but hidden; No
		// pops back to it and Yes loads the Start scene.
		var s = Run("click Leave", "show");
		Assert.Equal("WarningDialogMenu", Top(s));
		Assert.Contains("menu: GameOverMenu (hidden)", s);
		Assert.Equal("GameOverMenu", Top(Run("click No", "show")));
		s = Run("click Leave", "click Yes", "wait 1", "show");
		Assert.Equal(("Start", "MainMenu"), (Scene(s), Top(s)));
	}

	[Fact]
	public void OnlineMatchmaking_LogRoomBackAndStart()
	{
		// Online clicked at once, before any wait, shows a No connection message that is gone 0.6
		// s later.
		var s = Run("click Online", "show");
		Assert.Contains("text: No connection", s);
		Assert.DoesNotContain("No connection", Run("wait 0.6", "show"));
		s = Run("wait 1", "click Online", "wait 1", "show");
		Assert.Equal("OnlineSetup", Scene(s));
		Assert.Matches(@">Hello, Guest.\n  >Connecting to matcher...\n  >Finding a game...\n  >\[\|\] \w+", s);
		// Alone in the first room, this client is its master.
		Assert.Contains("room=Room 1 players=1 master=True", s);
		// Escape and the Back button each leave matchmaking for the main menu.
		s = Run("key Escape", "wait 1", "show");
		Assert.Equal(("Start", "MainMenu"), (Scene(s), Top(s)));
		s = Run("wait 1", "click Online", "wait 1", "click Back", "wait 1", "show");
		Assert.Equal(("Start", "MainMenu"), (Scene(s), Top(s)));
		// Alone, the room's countdown runs out and the game starts.
		s = Run("wait 1", "click Online", "wait 4.8", "show");
		Assert.Equal("OnlineSetup", Scene(s));
		Assert.Equal("Game", Scene(Run("wait 1", "show")));
	}

	[Fact]
	public void Multiplayer_CountdownPickupsEchoRankAndVictory()
	{
		// Matchmaking with one peer reaches the Game scene; 9.4 s later the runner is still
		// waiting and the StartMatchCountdown RPC has been logged.
		var s = Run("wait 1", "click Online", "wait 1", "peer join 1") + Until(x => Scene(x) == "Game");
		s += Run("wait 9.4", "show");
		Assert.Equal("waiting", State(s));
		Assert.Contains("rpc StartMatchCountdown", s);
		// Within one more second the run starts, and with one peer this runner begins ranked 2 of
		// 2.
		s = Until(x => State(x) == "running", 1);
		Assert.Equal("running", State(s));
		Assert.Contains("hud: text Rank: [2/2]", s);
		// The Echo pickup at x=25 reports a different y 0.1 s later, so it moves up or down in
		// place.
		var pickup = @"pickup: Echo \[.*\] x=25.00 y=(\S+)";
		Assert.NotEqual(Get(s, pickup), Get(Run("wait 0.1", "show"), pickup));

		// peer echo 1 1 has peer 1 send effect 1, Fast Forward: it shows as queued at 40 to 69
		// percent after 0.9 s, becomes active within 1.2 s more and has ended 2.2 s after that.
		Assert.Contains("EffectQueued", Run("peer echo 1 1", "wait 0.1", "show"));
		Assert.Matches(@"effect=Fast Forward (4|5|6)\d% queued", Play(0.9));
		s = Play(1.2, x => Effect(x).EndsWith("active"));
		Assert.Contains("Fast Forward", Effect(s));
		Assert.Equal("none", Effect(Play(2.2)));

		// When the one peer crashes, this runner is the last one alive, so it wins at rank 1; the
		// game-over menu follows within 2 s with 1/2 and VICTORY.
		s = Run("peer crash 1", "wait 0.2", "show");
		Assert.Equal(("won", "1"), (State(s), Get(s, "rank=(\\d)")));
		Assert.Contains("hud: text Victory: VICTORY!", s);
		s = Run("wait 2", "show");
		Assert.Equal("GameOverMenu", Top(s));
		Assert.Contains("text: Rank\n  text: 1/2", s);
		Assert.Contains("text: VICTORY!", s);
	}

	[Fact]
	public void Options_VolumesControlsAndJumpKey()
	{
		// The defaults are Master 1.00, Music 0.80 and Sound 0.80.
		var s = Run("wait 1", "click Options", "show");
		Assert.Equal("OptionsMenu", Top(s));
		Assert.Contains("slider: Master 1.00\n  slider: Music 0.80\n  slider: Sound 0.80", s);
		s = Run("slide Master 0.5", "slide Sound 0.2", "show");
		// Each printed volume is Master times its own slider: music 0.5 × 0.8 = 0.40 and sound 0.5
		// × 0.2 = 0.10.
		Assert.Contains("volume=0.40 sound volume=0.10", s);
		s = Run("click Controls", "show");
		Assert.Equal("ControlsDialogMenu", Top(s));
		Assert.Contains("text: Jump: tap Jump", s);
		Assert.Equal("OptionsMenu", Top(Run("key Escape", "show")));
		// Jump key opens a menu that waits for a key, and pressing J binds it and returns to
		// Options.
		Assert.Equal("ButtonInputMenu", Top(Run("click Jump key", "show")));
		Assert.Equal("OptionsMenu", Top(Run("key J", "show")));
		Assert.Equal("MainMenu", Top(Run("key Escape", "show")));

		// 3.3 s after the click the run has started, and J, now the jump key, lifts the runner
		// within 0.2 s.
		s = Run("click Solo", "wait 3.3", "show");
		Assert.Equal("running", State(s));
		Assert.True(Y(Run("key J", "wait 0.2", "show")) > Y(s), "J jumps");
	}

	[Fact]
	public void Menus_TopOnlySelectionColourAndSounds()
	{
		// Clicking Options records two hover sounds and then a press.
		var s = Run("click Options", "show");
		Assert.Contains("played=ButtonHover,ButtonHover,ButtonPress", s);
		// Only the top menu is printed with its buttons, so the hidden main menu's Solo button is
		// absent, and exactly one button is highlighted.
		Assert.Contains("menu: MainMenu (hidden)", s);
		Assert.DoesNotContain("button: Solo", s);
		Assert.Contains("button: Controls [selected] color=yellow", s);
		Assert.Single(Regex.Matches(s, "color=yellow"));
		// Escape puts the highlight back on the button that opened the submenu.
		s = Run("key Escape", "show");
		Assert.Equal("MainMenu", Top(s));
		Assert.Contains("button: Options [selected] color=yellow", s);
		Assert.Single(Regex.Matches(s, "color=yellow"));
	}

	[Fact]
	public void Settings_PersistUnderTheirNamesAcrossRestarts()
	{
		// Each setting is written to the Prefs file as soon as it changes, one tab-separated name
		// and value per line, with the jump key stored as its KeyCode number.
		Run("click Options", "slide Master 0.25", "slide Music 0.4", "click Jump key", "key K");
		var prefs = File.ReadAllText(Prefs);
		Assert.Contains("MasterVolume\t0.25", prefs);
		Assert.Contains("MusicVolume\t0.4", prefs);
		Assert.Contains("JumpKey\t" + (int)KeyCode.K, prefs);
		// NewHost reuses the same Prefs path, so the second host loads what the first one wrote.
		NewHost();
		var s = Run("click Options", "show");
		Assert.Contains("slider: Master 0.25\n  slider: Music 0.40\n  slider: Sound 0.80", s);
		// Music is 0.25 × 0.4 = 0.10 and sound is 0.25 × 0.8 = 0.20.
		Assert.Contains("volume=0.10 sound volume=0.20", s);
		s = Run("key Escape", "click Solo", "wait 3.3", "show");
		Assert.True(Y(Run("key K", "wait 0.2", "show")) > Y(s), "K jumps");
	}

	[Fact]
	public void PhonePause_CrashesOnlyARunningPlayer()
	{
		// Pausing and resuming 1 s into the countdown leaves the runner waiting; a pause 2.5 s
		// later, while it runs, crashes it within 0.1 s.
		var s = Run("wait 1", "click Solo", "wait 1", "pause", "resume", "show");
		Assert.Equal("waiting", State(s));
		s = Run("wait 2.5", "show");
		Assert.Equal("running", State(s));
		s = Run("pause", "wait 0.1", "show");
		Assert.Equal("crashed", State(s));
		Assert.Contains("Crash", s);
	}

	[Fact]
	public void Quit_ButtonOrBackOnMainMenu()
	{
		// Quit and Escape on the main menu each end the host, and NewHost supplies a second host
		// for the Escape case.
		Assert.False(Host.Ended);
		Run("click Quit");
		Assert.True(Host.Ended);
		NewHost();
		Assert.False(Host.Ended);
		Run("key Escape");
		Assert.True(Host.Ended);
	}

	[Fact]
	public void SceneParts_BackgroundTransitionCameraAndEntityManager()
	{
		// Both values are taken before any time passes so they can be compared after one second.
		var background = Find("Background");
		var spin = Find("Spinner").transform.localRotation;
		Run("wait 1");
		// One second scrolls the background texture offset by 0.15 to 0.25, about 0.2 a second.
		Assert.InRange(background.GetComponent<Renderer>().material.mainTextureOffset.x, 0.15f, 0.25f);
		Assert.NotEqual(spin, Find("Spinner").transform.localRotation);
		Run("click Solo", "wait 0.05");
		// 0.05 s after Solo the WhiteNoise transition is showing, and its shader's _Factor1 grows
		// by 4 to 6 over the next 0.1 s, about 50 a second.
		var noise = Find("WhiteNoise");
		Assert.True(noise.activeInHierarchy);
		var factor = noise.GetComponent<UnityEngine.UI.Image>().material.GetFloat("_Factor1");
		Run("wait 0.1");
		Assert.InRange(noise.GetComponent<UnityEngine.UI.Image>().material.GetFloat("_Factor1") - factor, 4, 6);

		var s = Run("wait 4", "show");
		// Obstacle 1 sits at 9.90, which matches n × (10 − 0.1 n) for n = 1.
		Assert.Contains("obstacle: 1 x=9.90", s);
		Assert.NotNull(Find("EntityManager"));
		Assert.Contains("target=Guest [Player]", s);
		// The camera's x equals the local player's while running and is still equal 3 s after the
		// run ends.
		Assert.Equal(Get(s, @"player: .* x=(\S+)"), Get(s, @"camera: x=(\S+)"));
		s = Until(x => State(x) != "running") + Run("wait 3", "show");
		Assert.Equal(Get(s, @"player: .* x=(\S+)"), Get(s, @"camera: x=(\S+)"));
	}

	[Fact]
	public void Joystick_DragSetsHorizontalAndSpeed()
	{
		Solo();
		var s = Run("drag Joystick 1", "show");
		Assert.Contains("joystick: Joystick h=1.00 v=0.00", s);
		// With h=1 the runner covers 0.7 to 0.8 in 0.5 s, about 1.5 a second; h=-0.5 gives 0.33 to
		// 0.43, and released it gives the usual 0.5. These fit a speed of 1 + 0.5 × h, for example
		// (1 − 0.25) × 0.5 = 0.375.
		Assert.InRange(X(Play(0.5)) - X(s), 0.7f, 0.8f);
		s = Run("drag Joystick -0.5", "show");
		Assert.Contains("joystick: Joystick h=-0.50", s);
		Assert.InRange(X(Play(0.5)) - X(s), 0.33f, 0.43f);
		s = Run("release Joystick", "show");
		Assert.Contains("h=0.00", s);
		Assert.InRange(X(Play(0.5)) - X(s), 0.45f, 0.55f);

		// No scene holds the other joysticks or JoystickPlayerExample: built here as a scene file would.
		T Stick<T>() where T : Joystick
		{
			var j = new GameObject(typeof(T).Name).AddComponent<T>();
			var bg = (RectTransform)new GameObject("Background").transform;
			bg.SetParent(j.transform, false);
			// The Background child and a loose Handle transform are put into the joystick's
			// background and handle fields by name.
			return j.Set("background", bg).Set("handle", new GameObject("Handle").transform);
		}
		foreach (var j in new Joystick[] { Stick<DynamicJoystick>(), Stick<FloatingJoystick>() })
		{
			// A short wait lets the new joystick start, and until a pointer goes down its
			// background stays hidden.
			Run("wait 0.02");
			var background = ((RectTransform)Build.Get(j, "background")).gameObject;
			Assert.False(background.activeSelf);
			EngineHost.PointerDown(j.gameObject, new Vector2(200, 10));
			Assert.True(background.activeSelf);
			EngineHost.Drag(j.gameObject, new Vector2(350, 10)); // three radii out: the dynamic one's base follows
			// Dragging 150 right of the press gives h=1. The dynamic base ends at 300, one 50-unit
			// radius behind the pointer at 350, while the floating one stays at 200 where it was
			// pressed.
			Assert.Equal((1f, 0f, j is DynamicJoystick ? 300f : 200f), (j.Horizontal, j.Vertical, background.transform.localPosition.x));
			EngineHost.PointerUp(j.gameObject, Vector2.zero);
			// Releasing the pointer zeroes the input and hides the background again.
			Assert.Equal((0f, false), (j.Horizontal, background.activeSelf));
		}
		var ball = new GameObject("Ball").AddComponent<JoystickPlayerExample>();
		(ball.speed, ball.variableJoystick, ball.rb) = (50, Stick<VariableJoystick>(), ball.gameObject.AddComponent<Rigidbody>());
		// The pointer is pressed 25 below the stick and then held, with no drag or release.
		EngineHost.PointerDown(ball.variableJoystick.gameObject, new Vector2(0, -25));
		Run("wait 0.1"); // five physics steps of speed * 0.02 each
		// x and y stay 0, so the stick moves the ball along z only, and negatively for a press
		// below centre.
		Assert.Equal((0f, 0f), (ball.rb.velocity.x, ball.rb.velocity.y));
		Assert.InRange(ball.rb.velocity.z, -3, -2);
	}
}
