// Stand-in for the Photon server's other connected players (not PUN API), for the example's peer commands and show.
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
	public static class PhotonPeers
	{
		static readonly Dictionary<int, Player> peers = new Dictionary<int, Player>();

		// A line per event or RPC the peers got.
		public static List<string> Received { get; } = new List<string>();
		internal static int Count => peers.Count;
		internal static void Clear() { peers.Clear(); Received.Clear(); }

		public static Player Get(int n) => peers.TryGetValue(n, out Player p) ? p : null;

		static bool InRoom(int n) => Get(n) != null && Get(n).Room == PhotonNetwork.CurrentRoom;

		// The peers in this client's room.
		public static int[] Joined => peers.Keys.Where(InRoom).ToArray();

		static PhotonView[] Owned(Player p) =>
			EngineHost.objects.Where(g => g.InScene).SelectMany(g => g.GetComponents<PhotonView>()).Where(v => v.Owner == p).ToArray();

		// Peer n joins the current room (moving from any other); false when no room, closed, full or already in it.
		public static bool Join(int n)
		{
			Room room = PhotonNetwork.CurrentRoom;
			if (room == null || !room.IsOpen || room.IsFull || InRoom(n)) return false;
			Get(n)?.Room.Remove(Get(n));
			peers[n] = new Player(0, "Peer " + n);
			room.Add(peers[n]);
			return true;
		}

		public static void Leave(int n)
		{
			Player p = Get(n);
			if (p == null) return;
			bool here = InRoom(n);
			peers.Remove(n);
			p.Room.Remove(p);
			if (here) PhotonNetwork.Later(() =>
			{
				foreach (PhotonView v in Owned(p)) UnityEngine.Object.Destroy(v.gameObject);
				PhotonNetwork.Call<MonoBehaviourPunCallbacks>(c => c.OnPlayerLeftRoom(p));
			});
		}

		// Peer n's PhotonNetwork.Instantiate as it arrives here: the views are owned by peer n.
		public static GameObject Instantiate(int n, string prefabName, Vector3 position, Quaternion rotation) =>
			PhotonNetwork.Spawn(prefabName, position, rotation, Get(n), InRoom(n));

		// Peer n's serialized data, in order, read by the IPunObservable components of each view it owns.
		public static void Serialize(int n, params object[] values)
		{
			Player p = Get(n);
			if (InRoom(n)) PhotonNetwork.Later(() =>
			{
				foreach (PhotonView v in Owned(p))
				{
					var stream = new PhotonStream();
					foreach (object x in values) stream.SendNext(x);
					var info = new PhotonMessageInfo { timestamp = PhotonNetwork.Time };
					foreach (IPunObservable o in v.gameObject.GetComponents<IPunObservable>()) o.OnPhotonSerializeView(stream, info);
				}
			});
		}

		public static void SendRpc(int n, PhotonView view, string method, params object[] args)
		{
			if (InRoom(n)) PhotonNetwork.Later(() => { if (view != null) view.Invoke(method, args); });
		}

		public static void SendEvent(int n, byte code, object content)
		{
			if (InRoom(n)) PhotonNetwork.Event(code, content, Get(n).ActorNumber);
		}
	}
}
