// Stand-in for Photon's ExitGames.Client.Photon types (Hashtable, EventData, SendOptions) and the Photon.Chat namespace.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get => TryGetValue(key, out object v) ? v : null;
			set => base[key] = value;
		}
	}

	public class EventData
	{
		public byte Code;
		public object CustomData;
		public int Sender;
	}

	public struct SendOptions
	{
		public bool Reliability;
	}
}

namespace Photon.Chat
{
	// Only MenuManager's using needs this namespace.
	internal class ChatPlaceholder { }
}
