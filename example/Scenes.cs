/*
 * Builds in code every asset, prefab and scene the game loads. The fields create the settings,
 * effects and noise material once, so every prefab and scene that uses them holds the same
 * instances. The constructor registers Prefabs with EngineHost and one builder per scene name.
 * Prefabs fills player, entityManager and menus, which StartScene and Game then read, so those
 * builders rely on Prefabs having run. Each scene builder creates its root objects in the order
 * their Awake calls should run.
 */
using System.Collections.Generic;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>
/// What the game's scene, prefab and asset files would hold: the assets, the prefabs (registered by
/// their Resources paths) and the scene builders.
/// </summary>
class Scenes
{
	/// <summary>
	/// Defaults are 1 for master and 0.8 for music and sound; these same instances go to Audio in
	/// StartScene and to the OptionsMenu sliders, so moving a slider reaches Audio.
	/// </summary>
	readonly FloatSetting master = Setting<FloatSetting>("MasterVolume", 1f);
	readonly FloatSetting music = Setting<FloatSetting>("MusicVolume", 0.8f);
	readonly FloatSetting sound = Setting<FloatSetting>("SoundVolume", 0.8f);
	/// <summary>
	/// Resolution and Fullscreen take the int 1 as their default, and the jump key is stored as an
	/// int KeyCode, Space by default.
	/// </summary>
	readonly ResolutionSetting resolution = Setting<ResolutionSetting>("Resolution", 1);
	readonly BoolSetting fullscreen = Setting<BoolSetting>("Fullscreen", 1);
	readonly KeybindSetting jumpKey = Setting<KeybindSetting>("JumpKey", (int)KeyCode.Space);
	/// <summary>
	/// The EchoPickup prefab and the Game scene's EffectDatabase share this array and so the same
	/// Effect assets.
	/// </summary>
	readonly Effect[] effects =
	{
		Effect<ReverseGravityEffect>("Reverse Gravity"), Effect<FastForwardEffect>("Fast Forward"),
		Effect<RewindEffect>("Rewind"), Effect<MicroJumpEffect>("Micro Jump"), Effect<DizzyEffect>("Dizzy")
	};
	readonly Material noise = Mat("WhiteNoise");
	readonly List<Menu> menus = new List<Menu>();
	/// <summary>
	/// Both are set by Prefabs and read by Game.
	/// </summary>
	GameObject player, entityManager;

	public Scenes()
	{
		// _Factor1 to _Factor3 are zeroed on the material before WhiteNoiseScramble receives it.
		for (int i = 1; i <= 3; i++) noise.SetFloat("_Factor" + i, 0);
		// Scenes are registered by name and loaded later by name, as ExampleHost loads "Start".
		EngineHost.Asset(Prefabs);
		EngineHost.RegisterScene("Start", StartScene);
		EngineHost.RegisterScene("OnlineSetup", OnlineSetup);
		EngineHost.RegisterScene("Game", Game);
		EngineHost.RegisterScene("ReloadGame", () => Go("ReloadGame").AddComponent<ReloadGame>());
	}

	static GameObject Prefab(string path, GameObject go)
	{
		EngineHost.RegisterPrefab(path, go);
		return go;
	}

	bool Prefabs()
	{
		// The pipe sits at local y −5 with a solid 1 × 6 box, and the Obstacle prefab's only piece
		// type is this one.
		var piece = Prefab("Obstacles/Pipe", Go("Pipe").At(0, -5));
		piece.AddComponent<SpriteRenderer>().sprite = Blank("Pipe");
		Box(piece, 1, 6, false);
		piece.AddComponent<PhotonView>();

		var obstacle = Prefab("Obstacle", Go("Obstacle"));
		obstacle.AddComponent<PhotonView>();
		// The marker is a 0.2 × 4 trigger offset 0.7 to the right of the obstacle root.
		var marker = Go("Marker", obstacle.transform).At(0.7f, 0);
		Box(marker, 0.2f, 4, true);
		marker.AddComponent<ObstacleMarker>();
		obstacle.AddComponent<Obstacle>().Set("topObstacleContainer", Go("Top", obstacle.transform).transform)
			.Set("bottomObstacleContainer", Go("Bottom", obstacle.transform).transform).Set("obstaclePrefabs", new[] { piece });

		var pickup = Prefab("EchoPickup", Go("EchoPickup"));
		pickup.AddComponent<SpriteRenderer>();
		Box(pickup, 1, 1, true);
		pickup.AddComponent<PhotonView>();
		// The pickup's renderer has no sprite here; Show lists pickups only while that renderer is
		// enabled.
		pickup.AddComponent<EchoPickup>().Set("possibleEffects", effects);

		var echo = Prefab("Echo", Go("Echo"));
		echo.AddComponent<SpriteRenderer>().sprite = Blank("Echo");
		echo.AddComponent<PhotonView>();

		entityManager = Prefab("EntityManager", Go("EntityManager"));
		entityManager.AddComponent<PhotonView>();
		entityManager.AddComponent<EntityManager>().Set("echoContainer", Go("Echoes", entityManager.transform).transform)
			.Set("obstacleContainer", Go("Obstacles", entityManager.transform).transform)
			.Set("obstaclePrefab", obstacle).Set("echoPickupPrefab", pickup);

		player = Prefab("Player", Go("Player"));
		player.tag = "Player";
		player.layer = 8; // the runners' layer: the collision matrix ignores it against itself
		Physics2D.IgnoreLayerCollision(8, 8);
		player.AddComponent<Rigidbody2D>();
		Box(player, 0.5f, 0.5f, false);
		player.AddComponent<Animator>();
		player.AddComponent<PhotonView>();
		var body = Add<SpriteRenderer>("Body", player.transform);
		body.sprite = Blank("Runner");
		// The player's jumpKey is the same setting OptionsMenu rebinds; the material named
		// "OtherPlayer" is the one Show prints for remote runners.
		player.AddComponent<Player>().Set("bodyRenderer", body).Set("nameTag", Tmp("NameTag", player.transform, ""))
			.Set("otherPlayerMaterial", Mat("OtherPlayer")).Set("echoPrefab", echo).Set("jumpKey", jumpKey);

		// Menus are built here, so the menus list is filled only after Prefabs has run.
		Menus();
		return true;
	}

	T Menu<T>() where T : Menu
	{
		// Each menu object is named after its type, e.g. "MainMenu", and StartScene derives a
		// MenuManager field name from that name.
		var menu = Add<T>(typeof(T).Name);
		menus.Add(menu);
		return menu;
	}

	void Menus()
	{
		var m = Menu<MainMenu>();
		var solo = Go("Buttons", m.transform).transform;
		// The solo container holds Solo, Online, Options, Quit and Invite; the party container
		// holds Start, Search and its own invite button.
		m.soloButtonContainer = solo.gameObject;
		m.soloBtn = Btn("Solo", solo, m.OnSoloPressed);
		Btn("Online", solo, m.OnOnlinePressed);
		Btn("Options", solo, m.OnOptionsPressed);
		Btn("Quit", solo, m.OnQuitPressed);
		m.soloInviteBtn = Btn("Invite", solo, SteamLobbyManager.ShowInviteOverlay);
		var party = Go("PartyButtons", m.transform).transform;
		m.partyButtonContainer = party.gameObject;
		m.startBtn = Btn("Start", party, null);
		m.searchBtn = Btn("Search", party, null);
		m.partyInviteBtn = Btn("Party invite", party, SteamLobbyManager.ShowInviteOverlay);
		m.connectionWarning = Tmp("Warning", m.transform, "No connection").gameObject;
		m.connectionWarning.SetActive(false);
		Tmp("OnlineLabel", m.transform, "Players online:");
		m.globalPlayerCountTxt = Tmp("PlayerCount", m.transform, "0");
		// The lobby starts inactive, and MainMenu and LobbyDisplay are given the same player list,
		// count text and name template objects.
		var lobby = m.lobbyDisplay = Go("Lobby", m.transform, false);
		var ld = lobby.AddComponent<LobbyDisplay>();
		ld.playerList = m.playerList = Go("PlayerList", lobby.transform);
		ld.playerCountTxt = m.playerCountTxt = Tmp("LobbyCount", lobby.transform, "");
		ld.playerNamePrefab = m.playerNamePrefab = Tmp("PlayerName", lobby.transform, "");

		// Set returns the OptionsMenu itself, so its jumpKey is assigned as the menu is created.
		var o = Menu<OptionsMenu>().Set("jumpKey", jumpKey);
		Slide("Master", o.transform, master);
		Slide("Music", o.transform, music);
		Slide("Sound", o.transform, sound);
		o.defaultSelected = Btn("Controls", o.transform, o.OnControlsPressed).gameObject;
		Btn("Jump key", o.transform, o.OnJumpKeyPressed);

		Tmp("Text", Menu<ControlsDialogMenu>().transform, "Jump: tap Jump or press the jump key. Speed: drag the joystick.");
		Tmp("Text", Menu<ButtonInputMenu>().transform, "Press the new jump key");

		var w = Menu<WarningDialogMenu>();
		Tmp("Text", w.transform, "Leave the game?");
		Btn("Yes", w.transform, w.OnConfirmPressed);
		// No is the selection when the dialog opens, while Yes is bound to the confirm handler.
		w.defaultSelected = Btn("No", w.transform, w.OnCancelPressed).gameObject;

		var g = Menu<GameOverMenu>();
		var anim = Tmp("Title", g.transform, "").gameObject.AddComponent<GameOverTextAnimation>();
		anim.gameOverText = "GAME OVER";
		anim.victoryText = "VICTORY!";
		anim.textOutputDelay = 0.05f;
		// The rank display and both button sets start inactive.
		g.rankContainer = Go("Rank", g.transform, false);
		Tmp("RankLabel", g.rankContainer.transform, "Rank");
		g.rankValueTxt = Tmp("RankValue", g.rankContainer.transform, "");
		var host = (g.hostButtonContainer = Go("HostButtons", g.transform, false)).transform;
		Btn("Play again", host, g.OnPlayAgainPressed);
		Btn("Main menu", host, g.OnMainMenuPressed);
		Btn("Leave", host, g.OnLeavePressed);
		Btn("Quit", host, g.OnQuitPressed);
		// Clients get a separate container holding only a Leave button.
		Btn("Leave", (g.clientButtonContainer = Go("ClientButtons", g.transform, false)).transform, g.OnLeavePressed);

		var n = Menu<NetworkConnectMenu>();
		n.statusTxt = Tmp("Status", n.transform, "Connecting...");
	}

	// First in each scene: MenuManager's Awake opens the main menu, which needs them.
	static GameObject EventSystemAndCamera()
	{
		Go("EventSystem").AddComponent<EventSystem>();
		var cam = Go("Main Camera").At(0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	void StartScene()
	{
		EventSystemAndCamera();
		var audio = Go("Audio");
		// Audio gets two child AudioSources, one blank clip per MusicTrack and SoundEffect value,
		// and the three shared volume settings.
		audio.AddComponent<Audio>().Set("musicSource", Add<AudioSource>("Music", audio.transform))
			.Set("soundSource", Add<AudioSource>("Sound", audio.transform))
			.Set("musicTracks", Clips<Audio.MusicTrack>()).Set("soundEffects", Clips<Audio.SoundEffect>())
			.Set("masterVolume", master).Set("musicVolume", music).Set("soundVolume", sound);
		var settings = Add<SettingsManager>("SettingsManager");
		settings.Resolution = resolution;
		settings.IsFullscreen = fullscreen;

		var loader = Add<SceneLoadManager>("SceneLoadManager");
		// The white-noise transition object starts inactive, carrying its Image, its Animator and
		// a scramble child that holds the noise material.
		loader.openingCRTTransitionAnim = Add<Animator>("OpeningCRT", loader.transform);
		loader.standardCRTTransitionAnim = Add<Animator>("StandardCRT", loader.transform);
		var whiteNoise = Go("WhiteNoise", loader.transform, false);
		whiteNoise.AddComponent<Image>();
		loader.whiteNoiseTransitionAnim = whiteNoise.AddComponent<Animator>();
		Add<WhiteNoiseScramble>("Scramble", whiteNoise.transform).whiteNoiseMaterialRef = noise;

		var manager = Go("MenuManager");
		manager.AddComponent<Canvas>();
		var mm = manager.AddComponent<MenuManager>();
		// The field name is the menu's name with its first letter lowered, e.g. "MainMenu" to
		// "mainMenuPrefab" and "GameOverMenu" to "gameOverMenuPrefab"; a menu with no matching
		// field makes Set throw MissingFieldException.
		foreach (var m in menus) mm.Set(char.ToLower(m.name[0]) + m.name.Substring(1) + "Prefab", m);

		var steam = Go("SteamManager", Go("Steam").transform);
		steam.AddComponent<SteamManager>();
		steam.AddComponent<SteamServiceManager>();
		var lobby = Go("SteamLobbyManager");
		lobby.AddComponent<PhotonView>();
		lobby.AddComponent<SteamLobbyManager>();

		var info = Add<BuildInfo>("BuildInfo");
		// The version and build id are legacy Text children, both empty at creation.
		info.Set("buildVersion", Txt("Version", info.transform, "")).Set("steamBuildId", Txt("BuildId", info.transform, ""));
		var background = Go("Background").At(0, 0, 10);
		background.AddComponent<SpriteRenderer>().material = Mat("Background");
		background.AddComponent<BackgroundScroller>();
		// Three blank background sprites are the randomizer's choices, and the child spinner turns
		// at a spinSpeed of 45.
		background.AddComponent<BackgroundRandomizer>().Set("backgrounds", new[] { Blank("City"), Blank("Desert"), Blank("Forest") });
		Add<SpinnyBoye>("Spinner", background.transform).Set("spinSpeed", 45f);
	}

	void OnlineSetup()
	{
		EventSystemAndCamera();
		var go = Go("Matchmaker");
		go.AddComponent<PhotonView>();
		var mm = go.AddComponent<Matchmaker>();
		var phrases = Asset<LoadingMessageDatabase>("Loading Messages");
		phrases.Messages = new[] { "Reticulating splines", "Warming up the tubes", "Polishing pixels", "Herding photons" };
		// The log Text is created with this format text, and the phrases asset holds the loading
		// messages.
		mm.Set("debugUiEnabled", true).Set("debugLogger", Txt("Log", go.transform, "Program {0}\n")).Set("loadingMessageDatabase", phrases);
		mm.backBtn = Add<Button>("Back", go.transform);
		// The back button starts hidden and returns to the menu through ExitToMenu when pressed.
		mm.backBtn.gameObject.SetActive(false);
		mm.backBtn.onClick.AddListener(mm.ExitToMenu);
		mm.backTxt = Tmp("Label", mm.backBtn.transform, "Back");
	}

	// Creation order is Awake order: RankDisplay and PlayerUi start before GameManager creates the player.
	void Game()
	{
		var cam = EventSystemAndCamera();
		var follow = cam.AddComponent<CameraFollow>();
		// Barriers are children of the camera at y +4.5 and −4.5, 40-wide triggers that move with
		// it.
		foreach (var y in new[] { 4.5f, -4.5f })
		{
			var barrier = Go(y > 0 ? "TopBarrier" : "BottomBarrier", cam.transform).At(0, y);
			Box(barrier, 40, 1, true);
			barrier.AddComponent<Barrier>();
		}

		var rank = Add<RankDisplay>("Rank");
		rank.gameObject.AddComponent<Animator>();
		// RankDisplay's text is a TextMeshPro component on its own object, beside its Animator.
		rank.Set("text", rank.gameObject.AddComponent<TextMeshProUGUI>());

		var countdown = Add<Countdown>("Countdown");
		var image = Add<Image>("Image", countdown.transform);
		image.gameObject.AddComponent<Animator>();
		// The sprites are blanks named "0" to "3"; Show prints whichever one the countdown image
		// currently holds.
		countdown.Set("image", image).Set("sprites", new[] { Blank("0"), Blank("1"), Blank("2"), Blank("3") });

		var ui = Add<PlayerUi>("PlayerUi");
		// The icon is 64 × 64 with a fill starting at height 0, grey while an effect is queued and
		// Yellow while it is active.
		var icon = Rect("EffectIcon", ui.transform, 64, 64).gameObject.AddComponent<EffectIcon>();
		icon.Set("background", Add<Image>("Background", icon.transform)).Set("fill", Rect("Fill", icon.transform, 64, 0).gameObject.AddComponent<Image>())
			.Set("icon", Add<Image>("Icon", icon.transform)).Set("queuedColor", new Color(0.5f, 0.5f, 0.5f, 1)).Set("activeColor", Yellow);
		ui.Set("distanceText", Txt("Score", ui.transform, "0")).Set("activeEffect", icon).Set("victoryText", Tmp("Victory", ui.transform, "VICTORY!"));

		var touch = Add<TouchInput>("TouchInput");
		var stick = Add<FixedJoystick>("Joystick", touch.transform);
		// A 100-wide background gives the joystick a radius of 50, which ExampleHost's drag scales
		// by; the 40 × 40 handle is its child.
		var background = Rect("Background", stick.transform, 100, 100);
		stick.Set("background", background).Set("handle", Rect("Handle", background.transform, 40, 40));
		touch.Set("joystick", stick).Set("jumpButton", Add<TouchButton>("Jump", touch.transform));

		Add<EffectDatabase>("EffectDatabase").Set("effects", effects);
		// MasterInstantiator is handed the EntityManager prefab registered in Prefabs.
		Add<MasterInstantiator>("MasterInstantiator").Set("prefab", entityManager);
		var gm = Go("GameManager");
		gm.AddComponent<PhotonView>();
		// GameManager gets the countdown, the player prefab and the camera's follow component.
		gm.AddComponent<GameManager>().Set("countdown", countdown).Set("playerPrefab", player).Set("cameraController", follow);
		// Each peer's GameManager creates its runner, which arrives here owned by that peer.
		foreach (int n in PhotonPeers.Joined) PhotonPeers.Instantiate(n, player.name, gm.transform.position, Quaternion.identity);
	}
}
