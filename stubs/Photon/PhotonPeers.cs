// Stand-in for the Photon server's other connected players (not PUN API), for the example's peer commands and show.
using System.Collections.Generic;
using Photon.Realtime;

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
			if (here) PhotonNetwork.Later(() => PhotonNetwork.Call<MonoBehaviourPunCallbacks>(c => c.OnPlayerLeftRoom(p)));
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
