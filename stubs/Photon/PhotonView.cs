// Stand-in for Photon PUN's PhotonView, PunRPC, RpcTarget, MonoBehaviourPunCallbacks and the serialization types (headless, written from the game's callers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
	public class PhotonView : MonoBehaviour
	{
		public int ViewID { get; set; }
		public Player Owner { get; internal set; }
		public bool IsMine => Owner != null ? Owner.IsLocal : PhotonNetwork.CurrentRoom == null || PhotonNetwork.IsMasterClient;

		void Awake()
		{
			if (ViewID == 0) ViewID = PhotonNetwork.NewViewId();
		}

		public void RPC(string methodName, RpcTarget target, params object[] parameters)
		{
			Room room = PhotonNetwork.CurrentRoom;
			if (room != null && room.PlayerCount > 1) PhotonPeers.Received.Add("rpc " + methodName);
			// Buffered targets store nothing for players who join later, unlike PUN, which replays
			// buffered RPCs to them.
			if (target == RpcTarget.All || target == RpcTarget.AllBuffered) Invoke(methodName, parameters);
			else if (target >= RpcTarget.AllViaServer) PhotonNetwork.Later(() => { if (this != null) Invoke(methodName, parameters); });
		}

		// Calls the [PunRPC] method of that name on each component of this object.
		internal void Invoke(string name, object[] args)
		{
			args = args ?? new object[0];
			bool found = false;
			foreach (MonoBehaviour c in GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (c.gameObject != gameObject) continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(PunRPC), false) && x.GetParameters().Length == args.Length);
					if (m == null) continue;
					found = true;
					try { m.Invoke(c, args); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					break;
				}
			}
			if (!found) Debug.LogError("PhotonView " + ViewID + ": no [PunRPC] method " + name);
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class PunRPC : Attribute { }

	public enum RpcTarget { All, Others, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

	public class MonoBehaviourPunCallbacks : MonoBehaviour
	{
		PhotonView view;
		public PhotonView photonView => view != null ? view : (view = GetComponent<PhotonView>());

		public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
		public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);
		public virtual void OnConnectedToMaster() { }
		public virtual void OnDisconnected(DisconnectCause cause) { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnLeftLobby() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnJoinRandomFailed(short returnCode, string message) { }
		public virtual void OnJoinRoomFailed(short returnCode, string message) { }
		public virtual void OnCreateRoomFailed(short returnCode, string message) { }
		public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
	}

	public interface IPunObservable
	{
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
	}

	// Read by the views that a peer owns (PhotonPeers.Serialize).
	public class PhotonStream
	{
		readonly Queue<object> data = new Queue<object>();
		public bool IsWriting { get; set; }
		public void SendNext(object obj) => data.Enqueue(obj);
		public object ReceiveNext() => data.Dequeue();
	}

	public struct PhotonMessageInfo
	{
		public double timestamp;
	}
}
