/*
 * Keeps the client connected to Photon by retrying every reconnectAttemptFrequency seconds. It
 * joins the lobby once connected to the master server. It passes incoming scene-transition RPCs on
 * to SceneLoadManager. Its room callbacks act only when this object is the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Photon.Realtime;

public class SteamLobbyManager : MonoBehaviourPunCallbacks
{
	public class LobbyInfo
	{
		public ulong ID;
		public int MaxPlayers;
		public int PlayerCount => Players.Count;
		public List<PlayerInfo> Players = new List<PlayerInfo>();
	}

	public struct PlayerInfo
	{
		public ulong ID;
		public string Name;

		public PlayerInfo(ulong id, string name)
		{
			ID = id;
			Name = name;
		}
	}

	[SerializeField]
	private byte maxLobbySize = 20;

	[SerializeField]
	private float lobbyUpdateFrequency = 2;

	[SerializeField]
	private Text log;

	private string regionToJoin;
	private float reconnectAttemptFrequency = 5f;
	private Coroutine connectionAttemptCoroutine;

	public static SteamLobbyManager instance;

	public static LobbyInfo CurrentLobbyInfo { get; private set; }

	public static event Action ConnectedToPUNMaster = () => { };

	public static event Action DisconnectedFromPUN = () => { };

	public static event Action ConnectedToPUNRoom = () => { };

	public static event Action LeftPUNRoom = () => { };

	public static event Action LeftSteamLobby = () => { };

	public static event Action ConnectedToSteamLobby = () => { };

	public static event Action SteamLobbyUpdated = () => { };

	public static bool IsInLobby => false;

	public static void SetLobbyJoinable(bool lobbyOpen)
	{
	}

	public static void LeaveLobby()
	{
	}

	public static void ShowInviteOverlay()
	{
	}

	private bool IsActiveManager => instance == this;

	[PunRPC]
	public void LoadSceneTransitionOnClient(int transitionName, bool isEnd)
	{
		Singleton<SceneLoadManager>.Instance.LoadSceneTransitionOnClient(transitionName, isEnd);
	}

	private void Start()
	{
		if (!PhotonNetwork.IsConnected)
		{
			connectionAttemptCoroutine = StartCoroutine(AttemptConnection());
		}
	}

	private void ConnectToPUN()
	{
		// Photon pairs only clients that report the same GameVersion.
		PhotonNetwork.GameVersion = Game.Version;
		PhotonNetwork.ConnectUsingSettings();
	}

	private IEnumerator AttemptConnection()
	{
		while (!PhotonNetwork.IsConnected)
		{
			ConnectToPUN();
			yield return new WaitForSeconds(this.reconnectAttemptFrequency);
		}
	}

	private void StartGame()
	{
		SetLobbyJoinable(false);
		PhotonNetwork.LoadLevel("Game");
	}

	private void CreateLobby()
	{
	}

	private IEnumerator WaitForPunConnection(Action onConnected)
	{
		while (!PhotonNetwork.IsConnectedAndReady)
		{
			yield return null;
		}
		onConnected();
	}
	
	public override void OnConnectedToMaster()
	{
		PhotonNetwork.JoinLobby();
	}

	/// <summary>
	/// A set regionToJoin means the disconnect was a region switch, so the client connects to that
	/// region once and clears it. Otherwise it restarts the retry loop, stopping any earlier one so
	/// that only one runs.
	/// </summary>
	public override void OnDisconnected(DisconnectCause cause)
	{
		if (regionToJoin == null)
		{
			print("PUN: Disconnected (" + cause + ")");
			DisconnectedFromPUN();

			if (connectionAttemptCoroutine != null)
				StopCoroutine(connectionAttemptCoroutine);
			connectionAttemptCoroutine = StartCoroutine(AttemptConnection());
		}
		else
		{
			print("PUN: Connecting to host region: " + regionToJoin);
			PhotonNetwork.ConnectToRegion(regionToJoin);
			regionToJoin = null;
		}
	}

	public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
	{
	}

	public override void OnJoinedRoom()
	{
		if (!IsActiveManager)
		{
			return;
		}

		print("PUN: Joined room " + PhotonNetwork.CurrentRoom.Name);

		// Lets clients follow the master client's scene loads.
		PhotonNetwork.AutomaticallySyncScene = true;	

		if (Game.IsPartyHost)
		{
			print("PUN: Changing party host to match Steam lobby host.");
			// The party host takes over as master client.
			PhotonNetwork.CurrentRoom.SetMasterClient(PhotonNetwork.LocalPlayer);
		}

		ConnectedToPUNRoom();
	}

	public override void OnJoinRoomFailed(short returnCode, string message)
	{
		if (!IsActiveManager)
		{
			return;
		}

		print("PUN: Failed to join room " + message);
	}

	public override void OnLeftRoom()
	{
		if (!IsActiveManager)
		{
			return;
		}

		LeftPUNRoom();
		// Leaving the room also leaves the lobby.
		LeaveLobby();
	}
}
