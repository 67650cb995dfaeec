// Stand-in for Photon PUN's PhotonNetwork, with the server in this process (headless, written from the game's callers).
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
	public static class PhotonNetwork
	{
		static bool connected, connecting, leaving;
		static int epoch, lastViewId, roomCount;
		static List<(int, Action)> queue = new List<(int, Action)>();
		static readonly List<object> targets = new List<object>();
		internal static readonly List<Room> Rooms = new List<Room>();

		static PhotonNetwork()
		{
			EngineHost.FrameStarted += Deliver;
			EngineHost.Resetting += Init;
			Init();
		}

		static void Init()
		{
			connected = connecting = leaving = AutomaticallySyncScene = false;
			epoch++;
			lastViewId = roomCount = 0;
			queue.Clear(); targets.Clear(); Rooms.Clear(); PhotonPeers.Clear();
			CurrentRoom = null;
			GameVersion = null;
			LocalPlayer = new Player(1, "");
		}

		public static Room CurrentRoom { get; private set; }
		public static Player LocalPlayer { get; private set; }
		public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
		public static string GameVersion { get; set; }
		public static bool AutomaticallySyncScene { get; set; }
		public static bool IsConnected => connected;
		public static bool IsConnectedAndReady => connected;
		public static bool IsMasterClient => CurrentRoom != null && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber;
		public static int CountOfPlayers => 1 + PhotonPeers.Count;
		public static int CountOfPlayersOnMaster => CountOfPlayers;
		/// <summary>
		/// Counts milliseconds of this process's game time, not the server clock that PUN shares
		/// among all clients in a room.
		/// </summary>
		public static int ServerTimestamp => (int)(UnityEngine.Time.time * 1000);
		public static double Time => UnityEngine.Time.time;
		/// <summary>
		/// Always 0 here, while PUN reports the measured round trip to the server in milliseconds.
		/// </summary>
		public static int GetPing() => 0;
		static bool OnMaster => connected && CurrentRoom == null && !leaving;

		// The server's answers arrive on the next frame, to the targets registered then.
		internal static void Later(Action a) => queue.Add((epoch, a));
		static void Deliver()
		{
			var now = queue;
			queue = new List<(int, Action)>();
			foreach (var (e, a) in now)
				if (e == epoch) a();
		}
		internal static void Call<T>(Action<T> a) where T : class
		{
			foreach (object t in targets.ToArray())
				if (t is T x && targets.Contains(t) && !(t is UnityEngine.Object o && o == null)) a(x);
		}
		static void Callback(Action<MonoBehaviourPunCallbacks> a) => Later(() => Call(a));
		internal static void Event(byte code, object content, int sender) =>
			Later(() => Call<IOnEventCallback>(t => t.OnEvent(new ExitGames.Client.Photon.EventData { Code = code, CustomData = content, Sender = sender })));
		internal static int NewViewId() => ++lastViewId;

		public static void AddCallbackTarget(object target) { if (!targets.Contains(target)) targets.Add(target); }
		public static void RemoveCallbackTarget(object target) => targets.Remove(target);

		public static bool ConnectUsingSettings()
		{
			if (connected || connecting) return false;
			connecting = true;
			Later(() => { connecting = false; connected = true; Call<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster()); });
			return true;
		}

		/// <summary>
		/// The region argument is ignored.
		/// </summary>
		public static bool ConnectToRegion(string region) => ConnectUsingSettings();

		public static void Disconnect()
		{
			if (!connected && !connecting) return;
			epoch++;
			bool inRoom = LeaveCurrent();
			connected = connecting = leaving = false;
			if (inRoom) Callback(c => c.OnLeftRoom());
			Callback(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
		}

		public static bool LeaveRoom()
		{
			if (!LeaveCurrent()) return false;
			leaving = true;
			Callback(c => c.OnLeftRoom());
			Later(() => { leaving = false; Call<MonoBehaviourPunCallbacks>(c => c.OnConnectedToMaster()); });
			return true;
		}

		// Passive peers left behind would start their own match: the room closes.
		static bool LeaveCurrent()
		{
			if (CurrentRoom == null) return false;
			CurrentRoom.IsOpen = false;
			CurrentRoom.Remove(LocalPlayer);
			CurrentRoom = null;
			return true;
		}

		public static bool JoinLobby()
		{
			if (OnMaster) Callback(c => c.OnJoinedLobby());
			return OnMaster;
		}

		public static bool JoinRandomRoom()
		{
			if (OnMaster) Later(() =>
			{
				Room r = Rooms.FirstOrDefault(x => x.IsOpen && x.IsVisible && !x.IsFull);
				if (r != null) Enter(r);
				else Call<MonoBehaviourPunCallbacks>(c => c.OnJoinRandomFailed(0, "No match found"));
			});
			return OnMaster;
		}

		public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
		{
			if (OnMaster) Later(() =>
			{
				if (Rooms.Any(x => x.Name == roomName)) Call<MonoBehaviourPunCallbacks>(c => c.OnCreateRoomFailed(0, "A room with that name exists"));
				else Enter(new Room(roomName ?? "Room " + ++roomCount, roomOptions == null ? (byte)0 : roomOptions.MaxPlayers));
			});
			return OnMaster;
		}

		static void Enter(Room r)
		{
			if (!Rooms.Contains(r)) Rooms.Add(r);
			r.Add(LocalPlayer);
			CurrentRoom = r;
			Call<MonoBehaviourPunCallbacks>(c => c.OnJoinedRoom());
		}

		/// <summary>
		/// Loads the scene only in this process through SceneManager, while in PUN, with
		/// AutomaticallySyncScene set, the master client's call also makes the other clients in the
		/// room load it.
		/// </summary>
		public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

		public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation) =>
			Spawn(prefabName, position, rotation, LocalPlayer, true);

		/// <summary>
		/// The group and data arguments are ignored, while PUN hands data to the new object as its
		/// instantiation data.
		/// </summary>
		public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null) =>
			Spawn(prefabName, position, rotation, null, IsMasterClient);

		internal static GameObject Spawn(string name, Vector3 position, Quaternion rotation, Player owner, bool allowed)
		{
			GameObject prefab = allowed && CurrentRoom != null ? Resources.Load<GameObject>(name) : null;
			if (prefab == null)
			{
				Debug.LogError("PhotonNetwork: cannot instantiate '" + name + "' (not in a room, not the master, or no such prefab).");
				return null;
			}
			bool active = prefab.activeSelf;
			prefab.SetActive(false);
			GameObject copy = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
			prefab.SetActive(active);
			foreach (PhotonView view in copy.GetComponentsInChildren<PhotonView>(true))
			{
				view.ViewID = NewViewId();
				view.Owner = owner;
			}
			copy.SetActive(true);
			return copy;
		}

		/// <summary>
		/// sendOptions is ignored, and other clients' objects receive nothing: when peers are in
		/// the room they only get a line added to PhotonPeers.Received.
		/// </summary>
		public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, ExitGames.Client.Photon.SendOptions sendOptions)
		{
			if (CurrentRoom == null) return false;
			if (CurrentRoom.PlayerCount > 1)
				PhotonPeers.Received.Add("event " + eventCode + " [" + (eventContent is object[] a ? string.Join(", ", a) : Convert.ToString(eventContent)) + "] from " + LocalPlayer.ActorNumber);
			if (raiseEventOptions != null && raiseEventOptions.Receivers == ReceiverGroup.All) Event(eventCode, eventContent, LocalPlayer.ActorNumber);
			return true;
		}
	}
}
