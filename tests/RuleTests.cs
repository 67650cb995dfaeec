/*
 * Checks the rules behind play: ranks, peer runners, countdowns, echo effects, spawning,
 * matchmaking and settings. It drives ExampleHost as PlayTests does, and where `show` prints too
 * little it reads private fields through Build.Get, sets inspector values with Set and calls
 * singletons and PhotonNetwork directly. Speed, Gravity and Jump measure the local runner's motion
 * from a few shows or from its vertical speed. Active and Done bracket each echo effect so that
 * the next one starts from no effect. Most multiplayer tests begin from Match, which returns once
 * the runner is running.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the game rests on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void Ranks_FollowCrashesAndLeaves_LastAliveWins_CrashedKeepsRank()
	{
		// Two peers make three runners, and this one starts ranked last, at 3/3.
		var s = Match(2);
		Assert.Contains("hud: text Rank: [3/3]", s);
		// A crashed peer falls below this runner, giving 2/3 while it keeps running. A peer that
		// leaves counts the same way, so with no one else alive this runner wins at 1/3 while the
		// total stays 3.
		s = Run("peer crash 1", "wait 0.1", "show");
		Assert.Contains("hud: text Rank: [2/3]", s);
		Assert.Equal(("running", "2"), (State(s), Get(s, "rank=(\\d)")));
		s = Run("peer leave 2", "wait 0.1", "show");
		Assert.Contains("hud: text Rank: [1/3]", s);
		Assert.Equal(("won", "1"), (State(s), Get(s, "rank=(\\d)")));
		Assert.Contains("text: Rank\n  text: 1/3", Run("wait 1.5", "show"));

		// In the second round this runner crashes first, since Until never jumps, so when the peer
		// crashes later it keeps rank 2 of 2 and sees GAME OVER.
		NewHost();
		Match(1);
		Until(x => State(x) != "running");
		Run("peer crash 1");
		s = Until(x => Top(x) != null);
		Assert.Equal(("dead", "2"), (State(s), Get(s, "rank=(\\d)")));
		Assert.Contains("text: Rank\n  text: 2/2", s);
		Assert.Contains("text: GAME OVER", Run("wait 1", "show"));
	}

	[Fact]
	public void PeerRunner_MovesByItsState_PassedThrough_FollowedAfterCrash_GoneOnLeave()
	{
		// The peer's runner is printed as a Player(Clone) with the OtherPlayer material.
		var peer = @"player: Player\(Clone\) \[Peer 1\] material=OtherPlayer x=(\S+)";
		var s = Match();
		Assert.Equal("running", State(s)); // both runners started at the same spot
		float x0 = F(Get(s, peer));
		s = Run("peer at 1 5 0", "wait 1", "show");
		Assert.InRange(F(Get(s, peer)) - x0, 0.95f, 1.01f); // 1 unit a second toward 5
		Until(x => State(x) == "crashed");
		// After the local crash the camera stays on this runner for 1.8 s and follows the peer's
		// runner 0.3 s later; once the peer leaves, its runner is gone and the camera has no
		// target.
		Assert.Contains("target=Guest [Player]", Run("wait 1.8", "show"));
		s = Run("wait 0.3", "show");
		Assert.Equal(Get(s, peer), Get(s, @"camera: x=(\S+) target=Player\(Clone\)"));
		s = Run("peer leave 1", "wait 0.1", "show");
		Assert.DoesNotContain("Peer 1", s);
		Assert.Contains("target=none", s);
	}

	[Fact]
	public void OnlineCountdown_Shows321ThenFinishes_NoError()
	{
		Run("wait 1", "click Online", "wait 1", "peer join 1");
		Until(x => Scene(x) == "Game");
		// 24 samples 0.5 s apart cover 12 s, and Distinct keeps the first-seen order, so the
		// assertion also fixes the order -, 3, 2, 1, 0 and then hidden.
		var seen = Enumerable.Range(0, 24).Select(_ => Get(Run("wait 0.5", "show"), "countdown: (\\S+)") ?? "hidden").Distinct();
		Assert.Equal(new[] { "-", "3", "2", "1", "0", "hidden" }, seen);
		Assert.DoesNotContain("Error", Log);
		Assert.Contains("rpc FinishMatchCountdown", Log);
	}

	/// <summary>
	/// Horizontal speed from 0.5 s of play: a gain of 0.5 units gives 1 a second.
	/// </summary>
	float Speed() { var x = X(Show()); return (X(Play(0.5)) - x) / 0.5f; }

	float Gravity()
	{
		// Three y values 0.1 s apart, without jumping, give the vertical acceleration as their
		// second difference over 0.1². For example, 1.00, 0.95 and 0.80 give (0.80 − 1.90 + 1.00)
		// / 0.01 = −10.
		var y = Regex.Matches(Run("show", "wait 0.1", "show", "wait 0.1", "show"), @"player: .* \[Player\] .* y=(\S+)").Select(m => F(m.Groups[1].Value)).ToArray();
		return (y[2] - 2 * y[1] + y[0]) / 0.01f;
	}

	// The jump's push on the vertical speed: the screen shows positions only.
	float Jump()
	{
		var v = (float)Build.Get(Player.LocalInstance, "_yVelocity");
		Run("key Space");
		return (float)Build.Get(Player.LocalInstance, "_yVelocity") - v;
	}

	string Active(int effect, string name)
	{
		// Peer 1 sends the effect by index, and the runner keeps jumping for up to 2.5 s until the
		// effect is active; the effect text must then begin with its name.
		Run("peer echo 1 " + effect);
		var s = Play(2.5, x => Effect(x).EndsWith("active"));
		Assert.StartsWith(name, Effect(s));
		return s;
	}

	/// <summary>
	/// Plays with jumps until the effect ends, and fails if it still shows after 2.5 s.
	/// </summary>
	void Done() => Assert.Equal("none", Effect(Play(2.5, x => Effect(x) == "none")));

	[Fact]
	public void Effects_PullTheRunner_OneAtATime()
	{
		Match();
		// Baseline: speed near 1, downward gravity between 7.5 and 12, and a jump push near 5.
		Assert.InRange(Speed(), 0.9f, 1.1f);
		Assert.InRange(Gravity(), -12, -7.5f);
		Assert.InRange(Jump(), 4.7f, 5.05f);

		// A second echo sent 0.5 s after the first does not replace it, since Reverse Gravity
		// still shows. The Fast Forward sent meanwhile also never starts after Reverse Gravity
		// ends, so one effect is held at a time.
		Run("peer echo 1 0", "wait 0.5", "peer echo 1 1");
		Assert.StartsWith("Reverse Gravity", Effect(Play(0.5)));
		Active(0, "Reverse Gravity");
		// Reverse Gravity flips the sign of both gravity and the jump push.
		Assert.InRange(Gravity(), 3, 7);
		Assert.InRange(Jump(), -5.05f, -4.7f);
		Done();
		Assert.Equal("none", Effect(Play(2.5)));

		Active(1, "Fast Forward");
		// Fast Forward roughly doubles the speed, Rewind runs the runner backward at about 0.25,
		// and Micro Jump halves the push to between 2.2 and 2.55.
		Assert.InRange(Speed(), 1.9f, 2.1f);
		Done();
		Active(2, "Rewind");
		Assert.InRange(Speed(), -0.3f, -0.2f);
		Done();
		Active(3, "Micro Jump");
		Assert.InRange(Jump(), 2.2f, 2.55f);
		Done();
		Active(4, "Dizzy");
		Play(1);
		// After a second of Dizzy the runner is tilted about 2 degrees around z; 0.1 s after the
		// effect ends it is level again and still running.
		Assert.InRange(Player.LocalInstance.transform.eulerAngles.z, 1.5f, 2.5f);
		Done();
		Play(0.1);
		Assert.Equal(0, Player.LocalInstance.transform.eulerAngles.z, 0.01);
		Assert.Equal("running", State(Show()));
	}

	/// <summary>
	/// Collects a value from every component T in the scene tree and sorts them, so spawn order
	/// does not matter.
	/// </summary>
	static int[] Ids<T>(Func<T, int> id) where T : Component =>
		Objects(EngineHost.Roots).Select(g => g.GetComponent<T>()).Where(c => c != null).Select(id).OrderBy(i => i).ToArray();

	[Fact]
	public void ObstaclesAndPickups_SpawnAheadAsObstaclesAreCleared()
	{
		var s = Match();
		// Five obstacles, and echo pickups at 25 and 45, exist when the run starts.
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Ids<ObstacleMarker>(m => m.Id));
		Assert.Equal(new[] { 25, 45 }, Ids<EchoPickup>(p => (int)p.transform.position.x));
		foreach (Match m in Regex.Matches(s, @"obstacle: (\d+) x=(\S+) gap=(\S+)"))
		{
			int n = int.Parse(m.Groups[1].Value);
			// Obstacle n sits at n × (10 − 0.1 n), which gives 9.9, 19.6, 29.1, 38.4 and 47.5 for
			// n = 1 to 5, and its gap lies between −1 and 1.
			Assert.Equal(n * (10 - 0.1f * n), F(m.Groups[2].Value), 0.01);
			Assert.InRange(F(m.Groups[3].Value), -1, 1);
		}
		// Once the runner is past 10.7 (obstacle 1 at 9.9 plus the 0.8 that Play uses), obstacle 6
		// and a pickup at 65 are added and none is removed.
		Play(15, x => X(x) > 10.7);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Ids<ObstacleMarker>(m => m.Id));
		Assert.Equal(new[] { 25, 45, 65 }, Ids<EchoPickup>(p => (int)p.transform.position.x));

		// Play continues until the local runner picks up an echo; the effect named in the log must
		// reach the peers as event 69 carrying that effect's index, from 1.
		s = Play(20, x => Log.Contains("picked up echo"));
		var name = Get(Log, "Sending echo with effect (.*)\\.\\.\\.");
		var index = Array.IndexOf(new[] { "Reverse Gravity", "Fast Forward", "Rewind", "Micro Jump", "Dizzy" }, name);
		Assert.Contains("peers got: event 69 [" + index + "] from 1", Log);
		// The taken pickup is gone from show and is back at x=25 within 2.1 s.
		Assert.DoesNotContain("x=25.00", s);
		Assert.Matches("pickup: Echo .* x=25.00", Play(2.1));
	}

	[Fact]
	public void Matchmaker_LeavesRoomsThatStayTooSmall()
	{
		Run("wait 1", "click Online", "wait 1");
		Matchmaker.Instance.Set("minRoomSize", 2); // the inspector's value; no command sets it
		// With a minimum room size of 2 and no peers, the matchmaker leaves its first room within
		// 5 s and the next within 7 more. Once a peer joins, the room is big enough and the game
		// starts with 2 players.
		var s = Run("wait 5", "show");
		Assert.Equal(("OnlineSetup", "Room 2"), (Scene(s), Get(s, "room=(Room \\d)")));
		s = Run("wait 7", "show");
		Assert.Equal(("OnlineSetup", "Room 3"), (Scene(s), Get(s, "room=(Room \\d)")));
		Run("peer join 1", "wait 8");
		Assert.Contains("players=2", Until(x => Scene(x) == "Game"));
	}

	[Fact]
	public void Matchmaker_AfterDisconnectAnyKeyReturnsToMenu()
	{
		Run("wait 1", "click Online", "wait 1");
		// Before a disconnect a key does nothing during matchmaking; after one, the log asks for a
		// key and pressing one returns to the main menu.
		Assert.Equal("OnlineSetup", Scene(Run("key A", "wait 0.5", "show")));
		Photon.Pun.PhotonNetwork.Disconnect(); // the connection drops: no command does it
		var s = Run("wait 0.1", "show");
		Assert.Contains(">Press any key to exit...", s);
		s = Run("key A", "wait 1", "show");
		Assert.Equal(("Start", "MainMenu"), (Scene(s), Top(s)));
	}

	[Fact]
	public void GameOver_PlayAgainByMode_AndMainMenu()
	{
		Solo();
		Until(x => Top(x) != null, 15);
		// Play again after a solo run reloads Game at x=0, y=0 and score 0 with the countdown at
		// 3, and Main menu leaves exactly one menu open.
		var s = Run("click Play again", "wait 1", "show");
		Assert.Equal(("Game", "waiting", null), (Scene(s), State(s), Top(s)));
		Assert.Contains("x=0.00 y=0.00 score=0", s);
		Assert.Contains("countdown: 3", s);
		Until(x => Top(x) != null, 15);
		s = Run("click Main menu", "wait 1", "show");
		Assert.Equal(("Start", "MainMenu"), (Scene(s), Top(s)));
		Assert.Single(Regex.Matches(s, "menu: "));

		Match();
		Until(x => Top(x) != null, 15);
		// After an online run, Play again goes back to matchmaking, here into Room 2.
		s = Run("click Play again", "wait 1", "show");
		Assert.Equal("OnlineSetup", Scene(s));
		Assert.Contains("connected=True room=Room 2 players=1", s);
	}

	[Fact]
	public void MenuStack_BackRevealsBelowWithFocus_KeyMenuIgnoresEscape_SceneLoadClosesAll()
	{
		// Options followed by Jump key stacks three menus, with the two below hidden.
		var s = Run("click Options", "click Jump key", "show");
		Assert.Equal("ButtonInputMenu", Top(s));
		Assert.Contains("menu: OptionsMenu (hidden)", s);
		Assert.Contains("menu: MainMenu (hidden)", s);
		// Escape closes the key menu without binding Escape, so no JumpKey is saved, and it puts
		// the highlight back on Jump key; a second Escape puts it back on Options in the main
		// menu.
		s = Run("key Escape", "show");
		Assert.Equal("OptionsMenu", Top(s));
		Assert.Contains("button: Jump key [selected] color=yellow", s);
		Assert.Contains("button: Controls\n", s);
		Assert.False(File.Exists(Prefs) && File.ReadAllText(Prefs).Contains("JumpKey"));
		Assert.Contains("button: Options [selected]", Run("key Escape", "show"));
		// Loading a scene closes every menu, so OnlineSetup prints none.
		s = Run("wait 1", "click Online", "wait 0.5", "show");
		Assert.Equal("OnlineSetup", Scene(s));
		Assert.DoesNotContain("menu: ", s);
	}

	[Fact]
	public void Settings_ResolutionClamped_FullscreenStoredButNotAppliedOnMobile()
	{
		File.WriteAllText(Prefs, "Resolution\t9\n");
		NewHost();
		var settings = Singleton<SettingsManager>.Instance; // no menu of this Android build reaches these
		// A stored Resolution of 9 loads as 1, and setting −3 or 7 stores 0 or 1, so the value is
		// kept within 0 to 1 and the clamped value is what is written.
		Assert.Equal(1, settings.Resolution.Value);
		settings.Resolution.Value = -3;
		Assert.Equal(0, settings.Resolution.Value);
		Assert.Contains("Resolution\t0", File.ReadAllText(Prefs));
		settings.Resolution.Value = 7;
		Assert.Equal(1, settings.Resolution.Value);
		// Fullscreen off is kept and written as 0, yet the screen stays at 1920×1080 fullscreen.
		settings.IsFullscreen.BoolValue = false;
		Assert.False(settings.IsFullscreen.BoolValue);
		Assert.Contains("Fullscreen\t0", File.ReadAllText(Prefs));
		Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
	}
}
