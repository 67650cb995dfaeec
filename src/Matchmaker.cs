/*
 * Finds or creates an online room and starts the match once enough players are in it. Connecting
 * leads to the master server, then the lobby, then a random room join; a failed join creates a
 * room. Joining a room waits for minRoomSize players and then runs a countdown, after which the
 * master client loads the game scene, or, if the room has dropped below the minimum, the client
 * leaves and OnLeftRoom re-enters the lobby to search again. A timeout coroutine disconnects after
 * timeoutTime seconds; after any disconnect the next key press, like Cancel or Escape at any time,
 * returns to the start scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Matchmaker : MonoBehaviourPunCallbacks
{
	public static Matchmaker Instance;

	[SerializeField] private string logPrefix = ">";

	[Header("Debug UI")]
	[SerializeField] private bool debugUiEnabled;
	[SerializeField] private Text debugLogger;

	[Header("Room Settings")]
	[SerializeField] private float updateFrequency = 2f;
	[SerializeField] private int minRoomSize = 1;
	[SerializeField] private byte maxRoomSize = 20;
	[SerializeField] private int countdownTime = 5;
	[SerializeField] private float timeoutTime = 3600f;

	[SerializeField] private LoadingMessageDatabase loadingMessageDatabase;

    [SerializeField] public Button backBtn; 
    [SerializeField] public TextMeshProUGUI backTxt;
    public StatusChangedEvent NetworkStatusChanged = new StatusChangedEvent();
	public RoomSizeChangedEvent RoomSizeChanged = new RoomSizeChangedEvent();
	public FloatChangedEvent CountdownTimeChanged = new FloatChangedEvent();

	private string[] throbberAscii = new string[]
	{
		"|", "/", "-", "|", "\\"
	};

	public static bool Connected
	{
		// True whenever a matchmaker object exists, whatever the actual network state.
		get { return (Instance != null); }
	}

	[System.Serializable]
	public class StatusChangedEvent : UnityEngine.Events.UnityEvent<NetworkStatus> { }
	public enum NetworkStatus
	{
		NotConnected,
		Connecting,
		FindingRoom,
		WaitingForMinPlayers,
		WaitingForTimer
	}

	private bool disconnected = false;
	private bool hasInitiallyConnectedToLobby = false;
	private int throbberFrame = 0;
	private int playerId;

	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(transform.gameObject);
		}
		else
		{
			Instance = this;
		}
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	private void Start()
	{
		if (debugLogger != null)
		{
			debugLogger.text = string.Format(debugLogger.text, Game.Version);
		}

		ConnectToServer();
        backBtn.gameObject.SetActive(true);
		StartCoroutine(WaitForTimeout());

    }

    private IEnumerator WaitForTimeout()
	{
		yield return new WaitForSeconds(timeoutTime);
		Log("Server connection timed out.");
		StopAllCoroutines();
		PhotonNetwork.Disconnect();
	}

	private void Update()
	{
		if (Input.GetButtonDown("Cancel") || Input.GetKeyDown(KeyCode.Escape))
		{
			ExitToMenu();
		}
		else if (disconnected && Input.anyKeyDown)
		{
            ExitToMenu();
		}
	}

	public void ConnectToServer()
	{
		Log("Connecting...");
        
        
		// Already in a room on start: a room of one is left so OnLeftRoom restarts the lobby
		// search, while a larger room is reopened to others and counted down again.
		if (PhotonNetwork.CurrentRoom != null)
		{
            if (PhotonNetwork.CurrentRoom.PlayerCount <= 1) // Can't find a game; probably a room opened up and we won
            {
                PhotonNetwork.LeaveRoom();
            }
            else
            {
			    PhotonNetwork.CurrentRoom.IsVisible = true;
			    StartCoroutine(RoomCountdown(countdownTime));
            }
		}
		else if (PhotonNetwork.IsConnected)
		{
			PhotonNetwork.NickName = OnlineServiceManager.PlayerName;
			// Already connected, so the master-server callback will not fire again; calling it
			// directly continues on to the lobby.
			OnConnectedToMaster();
		}
		else
		{
			// Photon only matches clients that report the same game version.
			PhotonNetwork.GameVersion = Game.Version;
			PhotonNetwork.ConnectUsingSettings();
		}
	}

	private string GetNextThrobberString()
	{
		string frame = throbberAscii[throbberFrame];
		throbberFrame++;
		// Wraps back to the first frame after the fifth.
		if (throbberFrame >= throbberAscii.Length)
			throbberFrame = 0;
		return frame;
	}

	private void LogLoadingPhrase()
	{
		Log("[" + GetNextThrobberString() + "] " + loadingMessageDatabase.GetRandom() + "...");
	}

	/// <summary>
	/// With the default prefix "Hi" becomes "&gt;Hi\r\n". Only with the debug UI on, inside a room
	/// and with localOnly false does the text reach other clients through the SendLog RPC;
	/// otherwise it goes to the local logger or the Unity console.
	/// </summary>
	private void Log(string message, bool newLine = true, RpcTarget target = RpcTarget.All, bool localOnly = true)
	{
		if (newLine)
			message = logPrefix + message + "\r\n";

		if (debugUiEnabled)
		{
			if (PhotonNetwork.CurrentRoom != null && !localOnly)
			{
				photonView.RPC("SendLog", target, message);
			}
			else
			{
				SendLog(message);
			}
		}
		else
		{
			Debug.Log(message);
		}
	}

	private IEnumerator RoomCountdown(int time)
	{
		int timer = time;
		while (timer > 0)
		{
			LogLoadingPhrase();

			timer--;
			yield return new WaitForSeconds(1f);
		}

		// Checked again after the countdown because players may have left; non-master clients in a
		// big enough room do nothing here.
		if (PhotonNetwork.CurrentRoom.PlayerCount < minRoomSize)
		{
			PhotonNetwork.LeaveRoom();
		}
		else if (PhotonNetwork.IsMasterClient)
		{
			StartGame();
		}
	}

	private void StartGame()
	{
		Log("INITIALIZING VIRTUAL EXPERIENCE.", true, RpcTarget.All, false);
		PhotonNetwork.CurrentRoom.IsOpen = false;
		// OnDestroy then clears Instance, so Connected turns false.
		Destroy(Instance.gameObject);
		Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.Game, SceneLoadManager.SceneTransition.WhiteNoise);
	}

	public void ExitToMenu()
	{
		Destroy(Instance.gameObject);
		PhotonNetwork.Disconnect();
		Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
	}

	public override void OnLeftRoom()
	{
		StopAllCoroutines();
		PhotonNetwork.JoinLobby();
	}

	public override void OnLeftLobby()
	{
		Log("Leaving matchmaker...");
		PhotonNetwork.Disconnect();
	}

	private bool CurrentRoomIsValid
	{
		get { return PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.PlayerCount >= minRoomSize && PhotonNetwork.CurrentRoom.PlayerCount <= maxRoomSize; }
	}
        
	public override void OnJoinedRoom()
	{
		StartCoroutine(WaitForMinPlayers());
	}

	private IEnumerator WaitForMinPlayers()
	{
		bool timedOut = false;
		// With updateFrequency 2 and a 4.5 s wait the timer runs 4.5, 2.5, 0.5, -1.5, so the room
		// is left after three waits, about 6 s; with minRoomSize 1 the loop never runs because the
		// joiner already counts as one.
		float waitTimer = UnityEngine.Random.Range(4f, 5f);
		while (PhotonNetwork.CurrentRoom.PlayerCount < minRoomSize)
		{
			Debug.Log("Current room size: " + PhotonNetwork.CurrentRoom.PlayerCount);
			LogLoadingPhrase();

			if (waitTimer <= 0f)
			{
				Debug.Log("Timed out.");
				timedOut = true;
				break;
			}

			yield return new WaitForSeconds(updateFrequency);
			waitTimer -= updateFrequency;
		}

		if (timedOut)
		{
			Debug.Log("Leaving room...");
			PhotonNetwork.LeaveRoom();
		}
		else
		{
			// Photon then makes other clients follow scenes the master client loads through
			// PhotonNetwork.LoadLevel.
			PhotonNetwork.AutomaticallySyncScene = true;

			StartCoroutine(RoomCountdown(countdownTime));
		}
	}

	public override void OnJoinRandomFailed(short returnCode, string message)
	{
		Debug.Log("No random room available. Creating room...");
		// A null name lets the server name the room.
		PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = maxRoomSize });
	}

	public override void OnCreateRoomFailed(short returnCode, string message)
	{
		Debug.LogError("Failed to create room. Kicking client from server!");
		Log("FATAL ERROR. INITIALIZING SELF-DESTRUCT SEQUENCE.");
		ExitToMenu();
	}

	public override void OnJoinedLobby()
	{
		// On later passes through the lobby, after leaving a room, the greeting messages are
		// skipped.
		if (!hasInitiallyConnectedToLobby)
		{
			Log("Finding a game...");
		}
        
		hasInitiallyConnectedToLobby = true;

		// The count of players on the master server, only logged.
		playerId = PhotonNetwork.CountOfPlayersOnMaster;
		Debug.Log("Player ID: " + playerId);

		PhotonNetwork.JoinRandomRoom();
	}

	private void OnRoomSizeChanged()
	{
		photonView.RPC("OnRoomSizeChanged", RpcTarget.All, (int)PhotonNetwork.CurrentRoom.PlayerCount);
	}

	public override void OnConnectedToMaster()
	{
		if (!hasInitiallyConnectedToLobby)
		{
			Log("Hello, " + OnlineServiceManager.PlayerName + ".");
		}

		// Party players do not start the lobby search from here.
		if (!Game.IsParty)
		{
			if (PhotonNetwork.CurrentRoom == null || PhotonNetwork.CurrentRoom.PlayerCount <= 1)
			{
				if (!hasInitiallyConnectedToLobby)
				{
					Log("Connecting to matcher...");
				}

				PhotonNetwork.JoinLobby();
			}
		}
	}

	public override void OnDisconnected(DisconnectCause cause)
	{
		// Sets the flag Update checks, so any key then exits.
		disconnected = true;
		Log("Press any key to exit...");
	}

	[PunRPC]
	private void SendLog(string message)
	{
		if (debugLogger != null)
		{
			debugLogger.text += message;
		}
	}

	[PunRPC]
	private void OnNetworkStatusChanged(int statusCode)
	{
		// The int from the RPC is cast to NetworkStatus, so senders must use the enum's order.
		Debug.Log("Room status changed: " + (NetworkStatus)statusCode);
		NetworkStatusChanged.Invoke((NetworkStatus)statusCode);
	}

	[PunRPC]
	private void OnCountdownTimeChanged(int countdownTime)
	{
		Debug.Log("Starting match in " + countdownTime);
		CountdownTimeChanged.Invoke(countdownTime);
	}

	[PunRPC]
	public void LoadSceneTransitionOnClient(int transitionName, bool isEnd)
	{
		Singleton<SceneLoadManager>.Instance.LoadSceneTransitionOnClient(transitionName, isEnd);
	}

	[PunRPC]
	public void ReturnToMainMenuAsParty(string remoteLobbyIDStr)
	{
		ulong remoteLobbyID;
		ulong.TryParse(remoteLobbyIDStr, out remoteLobbyID);
		// An id string that fails to parse leaves 0 for the party check.
		if (Game.IsInParty(remoteLobbyID))
		{
			Destroy(Instance.gameObject);
			PhotonNetwork.Disconnect();
			Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
		}
	}
}
