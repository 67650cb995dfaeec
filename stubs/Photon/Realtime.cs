// Stand-in for Photon Realtime's Player, Room, RoomOptions, DisconnectCause and event types (headless, written from the game's callers).
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
	public class Player
	{
		internal Room Room;

		internal Player(int actorNumber, string nickName)
		{
			ActorNumber = actorNumber;
			NickName = nickName;
		}

		public int ActorNumber { get; internal set; }
		public string NickName { get; set; }
		public bool IsLocal => this == PhotonNetwork.LocalPlayer;
		public Hashtable CustomProperties { get; } = new Hashtable();

		public bool SetCustomProperties(Hashtable propertiesToSet)
		{
			// Merges the values into this object only and always returns true, while PUN also
			// sends them to the server so that the other clients get a properties-updated
			// callback.
			foreach (var e in propertiesToSet) CustomProperties[e.Key] = e.Value;
			return true;
		}

		public override bool Equals(object obj) => obj is Player p && p.ActorNumber == ActorNumber;
		public override int GetHashCode() => ActorNumber;
	}

	public class Room
	{
		int nextActor = 1;

		internal Room(string name, byte maxPlayers)
		{
			Name = name;
			MaxPlayers = maxPlayers;
		}

		public string Name { get; }
		public byte MaxPlayers { get; set; }
		public bool IsOpen { get; set; } = true;
		public bool IsVisible { get; set; } = true;
		public int MasterClientId { get; private set; }
		public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
		public byte PlayerCount => (byte)Players.Count;
		internal bool IsFull => MaxPlayers > 0 && PlayerCount >= MaxPlayers;

		public bool SetMasterClient(Player masterClientPlayer)
		{
			MasterClientId = masterClientPlayer.ActorNumber;
			return true;
		}

		internal void Add(Player p)
		{
			p.ActorNumber = nextActor++;
			p.Room = this;
			Players[p.ActorNumber] = p;
			if (PlayerCount == 1) MasterClientId = p.ActorNumber;
		}

		// The room closes when its last player leaves; a leaving master hands over to the lowest actor.
		internal void Remove(Player p)
		{
			Players.Remove(p.ActorNumber);
			p.Room = null;
			if (PlayerCount == 0) PhotonNetwork.Rooms.Remove(this);
			else if (MasterClientId == p.ActorNumber) MasterClientId = Players.Keys.Min();
		}
	}

	public class RoomOptions
	{
		public byte MaxPlayers;
	}

	public enum DisconnectCause { None, DisconnectByClientLogic }

	public interface IOnEventCallback
	{
		void OnEvent(EventData photonEvent);
	}

	public enum ReceiverGroup { Others, All }

	public class RaiseEventOptions
	{
		public ReceiverGroup Receivers;
	}
}
