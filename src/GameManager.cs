/*
 * Runs one match: spawns the local player, lists the room's players, runs a start countdown
 * measured on the master client's clock, then unpauses the player and tracks crashes until at most
 * one player is alive. In multiplayer, crashes and countdown steps go out as buffered RPCs through
 * the server so every client, late joiners included, replays them; offline the same methods are
 * called directly. Players who leave count as crashes until the game is complete, and unexpected
 * disconnects send the client back to the start scene unless a party scene change is under way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

public class GameManager : MonoBehaviourPunCallbacks
{
	public static GameManager Instance;

	[SerializeField] private Countdown countdown;

	[Header("Countdown")]
	[SerializeField] private int onlineMatchCountdownTime = 10;
	[SerializeField] private int offlineMatchCountdownTime = 3;

	[Header("Player Spawning")]
	[SerializeField] private GameObject playerPrefab;
	[SerializeField] private CameraFollow cameraController;

	private bool gameComplete = false;
	private bool isChangingScene = false;

	public List<Photon.Realtime.Player> alivePlayers { get; private set; }
	public List<Photon.Realtime.Player> players { get; private set; }
	public int TotalPlayerCount
	{
		get { return players.Count; }
	}
	public int AlivePlayerCount
	{
		get { return alivePlayers.Count; }
	}

	/// <summary>
	/// Both events start with an empty handler so Invoke never meets a null delegate.
	/// </summary>
	public event Action<int, int> PlayerRankChanged = (a, b) => { };
	public event Action GameComplete = () => { };

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		// The local player must exist before PopulatePlayerLists, because CreatePlayer subscribes
		// its rank handler and that call sends the first rank update.
		CreatePlayer();

		Audio.PlayMusic(Audio.MusicTrack.Game);

		// Create player lists
		PopulatePlayerLists();

		// Start countdown
		if (Game.IsMultiplayer && PhotonNetwork.IsMasterClient)
		{
			// Send master client timestamp to avoid time-based messiness
			float startTime = MillisecondsToSeconds(PhotonNetwork.ServerTimestamp);
			photonView.RPC("StartMatchCountdown", RpcTarget.AllBufferedViaServer, startTime);
		}
		else if (!Game.IsMultiplayer)
		{
			// Offline the countdown runs on Time.time instead of the server clock.
			StartMatchCountdown(Time.time);
		}
	}

	private void PopulatePlayerLists()
	{
		players = new List<Photon.Realtime.Player>();
		alivePlayers = new List<Photon.Realtime.Player>();
		// Offline both lists stay empty, so the first rank update reports 0 of 0.
		if (Game.IsMultiplayer)
		{
			foreach (Photon.Realtime.Player player in PhotonNetwork.CurrentRoom.Players.Values)
			{
				players.Add(player);
				alivePlayers.Add(player);
			}
		}

		PlayerRankChanged.Invoke(AlivePlayerCount, TotalPlayerCount);
	}

	private void CreatePlayer()
	{
		if (playerPrefab == null)
		{
			Debug.LogError("Missing playerPrefab reference.");
		}
		else
		{
			if (Player.LocalInstance == null)
			{
				GameObject playerObject;
				if (Game.IsMultiplayer)
				{
					playerObject = PhotonNetwork.Instantiate(playerPrefab.name, transform.position, Quaternion.identity);
				}
				else
				{
					playerObject = Instantiate(playerPrefab);
				}

				// Setup player object
				playerObject.transform.SetParent(transform);
				cameraController.target = playerObject.transform;
				Player player = playerObject.GetComponent<Player>();
				player.Crashed += NotifyPlayerCrashed;

				// Create player events
				PlayerRankChanged += player.OnPlayerRankChanged;
			}
		}
	}

	#region Game Logic
	[PunRPC]
	private void OnPlayerCrashed(Photon.Realtime.Player player)
	{
		alivePlayers.Remove(player);

		PlayerRankChanged.Invoke(AlivePlayerCount, TotalPlayerCount);

		// Offline the alive list is already empty, so the first crash ends the game.
		if (AlivePlayerCount <= 1)
		{
			gameComplete = true;
			GameComplete.Invoke();
		}
	}

	private void NotifyPlayerCrashed(Photon.Realtime.Player player)
	{
		if (Game.IsMultiplayer)
		{
			photonView.RPC("OnPlayerCrashed", RpcTarget.AllBufferedViaServer, player);
		}
		else
		{
			OnPlayerCrashed(player);
		}
	}

	private float MillisecondsToSeconds(int milliseconds)
	{
		return (float)milliseconds / 1000;
	}

	[PunRPC]
	private void StartMatchCountdown(float startTime)
	{
		// Any menus still open are closed before the countdown begins.
		if (Singleton<MenuManager>.Instance.menuStack.Count() > 0)
		{
			Singleton<MenuManager>.Instance.CloseAllMenus();
		}

		StartCoroutine(MatchCountdown(startTime));
	}

	IEnumerator MatchCountdown(float startTime)
	{
		countdown.Activate();

		// By default 10 s online and 3 s offline.
		float timer = (Game.IsMultiplayer) ? onlineMatchCountdownTime : offlineMatchCountdownTime;
		float lastTime = startTime;

		// Match time is master clock's timestamp, so we have to update from the server
		while (timer > 0)
		{
			float theirTime = (Game.IsMultiplayer) ? MillisecondsToSeconds(PhotonNetwork.ServerTimestamp) : Time.time;
			// Each frame subtracts the time passed on the shared clock, so the first delta also
			// covers the RPC's delay: a client receiving it 3 s after the master sent it shows 7
			// on its first frame of a 10 s countdown.
			float delta = theirTime - lastTime;
			timer -= delta;
			lastTime = theirTime;

			// Rounds up, so 2.3 s left shows 3.
			countdown.UpdateTime(Mathf.CeilToInt(timer));
			yield return null;
		}

		// Online only the master finishes the countdown, sending its own ping to every client's
		// Unpause; offline the ping is 0.
		if (PhotonNetwork.IsMasterClient && Game.IsMultiplayer)
		{
			int masterToLocalPing = PhotonNetwork.GetPing();
			photonView.RPC("FinishMatchCountdown", RpcTarget.AllBufferedViaServer, masterToLocalPing);
		}
		else if (!Game.IsMultiplayer)
		{
			FinishMatchCountdown(0);
		}
	}

	[PunRPC]
	private void FinishMatchCountdown(int remotePing)
	{
		countdown.UpdateTime(0);
		countdown.FinishTimer();
		Player.LocalInstance.Unpause(remotePing);
	}

	public static PhotonView GetPhotonView()
	{
		return Instance.photonView;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
	#endregion

	#region Network Events
	public override void OnDisconnected(DisconnectCause cause)
	{
		// This gets thrown when leaving the game normally, too...try not to kick people to the menu when that happens
		Debug.Log("Disconnected from room: " + cause);

		// A disconnect this client asked for, such as the party returns below, stops here without
		// leaving the scene.
		if (cause == DisconnectCause.DisconnectByClientLogic)
			return;

		// Destroy manager object to prevent a log from appearing after some have left the game & left the scene
		Destroy(gameObject);

		if (!isChangingScene)
		{
			Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
		}
	}

	public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
	{
		// If the game has ended in victory, all the losers leaving won't trigger the crash event. Let them leave without removing them
		if (!gameComplete)
		{
			// Photon raises this on every client, so each drops the leaver from its own alive list
			// without an RPC.
			OnPlayerCrashed(otherPlayer);
		}
	}

	[PunRPC]
	public void ReturnToMatchmakerAsParty(string remoteLobbyIDStr)
	{
		// Set before any disconnect so OnDisconnected skips its own start-scene load; an id string
		// that fails to parse leaves 0 for the party check.
		isChangingScene = true;
		ulong remoteLobbyID;
		ulong.TryParse(remoteLobbyIDStr, out remoteLobbyID);
		if (Game.IsInParty(remoteLobbyID))
		{
			PhotonNetwork.Disconnect();
			Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.OnlineSetup, SceneLoadManager.SceneTransition.WhiteNoise);
		}
	}

	[PunRPC]
	public void ReturnToMainMenuAsParty(string remoteLobbyIDStr)
	{
		isChangingScene = true;
		ulong remoteLobbyID;
		ulong.TryParse(remoteLobbyIDStr, out remoteLobbyID);
		if (Game.IsInParty(remoteLobbyID))
		{
			PhotonNetwork.Disconnect();
			Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
		}
	}

	[PunRPC]
	public void LoadSceneTransitionOnClient(int transitionName, bool isEnd)
	{
		Singleton<SceneLoadManager>.Instance.LoadSceneTransitionOnClient(transitionName, isEnd);
	}
	#endregion
}
