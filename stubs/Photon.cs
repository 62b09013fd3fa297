// Stand-in for the networking client and its server, in one process: views and their RPCs between
// the copies of one viewID, the lobby's room list, and a server part that holds the open rooms,
// whether it can be reached, and lets a player join.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute {
}

public enum PhotonTargets { Others }

public class PhotonPlayer {
	public string NickName;
}

/// <summary>
/// One copy of a networked object. Every side holds a copy with the same viewID; isMine is true on
/// the owner's side.
/// </summary>
public class PhotonView : Component {
	public int viewID;
	public PhotonPlayer owner;
	public bool isMine;

	/// <summary>
	/// Runs the named [PunRPC] method on every other copy of this viewID.
	/// </summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
		Send(methodName, parameters, v => v != this);
	}

	/// <summary>
	/// Runs the named [PunRPC] method on the player's own copy of this viewID.
	/// </summary>
	public void RPC(string methodName, PhotonPlayer player, params object[] parameters) {
		Send(methodName, parameters, v => v.isMine && v.owner == player);
	}

	void Send(string methodName, object[] parameters, Func<PhotonView, bool> receives) {
		foreach (GameObject go in GameObject.all.ToArray()) {
			PhotonView v = go.GetComponent<PhotonView>();
			if (v == null || v.viewID != viewID || !receives(v)) {
				continue;
			}
			foreach (UnityEngine.MonoBehaviour b in go.components.OfType<UnityEngine.MonoBehaviour>()) {
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (m != null && m.IsDefined(typeof(PunRPC))) {
					m.Invoke(b, parameters);
				}
			}
		}
	}
}

public class RoomInfo {
	public string Name;
	public int PlayerCount;
	public int MaxPlayers;
	public Hashtable CustomProperties = new Hashtable();
}

public static class PhotonNetwork {
	public static bool connected { get; private set; }

	/// <summary>
	/// Connects and joins the lobby when the server can be reached; OnJoinedLobby, then
	/// OnReceivedRoomListUpdate, go to every behaviour. Otherwise OnFailedToConnectToPhoton does.
	/// </summary>
	public static void ConnectUsingSettings(string gameVersion) {
		connected = PhotonServer.reachable;
		if (!connected) {
			PhotonServer.Broadcast("OnFailedToConnectToPhoton", null);
			return;
		}
		PhotonServer.Broadcast("OnJoinedLobby", null);
		PhotonServer.Broadcast("OnReceivedRoomListUpdate", null);
	}

	public static RoomInfo[] GetRoomList() {
		return connected ? PhotonServer.rooms.ToArray() : new RoomInfo[0];
	}

	public static void Disconnect() {
		connected = false;
	}
}

/// <summary>
/// The server's part: its open rooms and whether it can be reached.
/// </summary>
public static class PhotonServer {
	public static List<RoomInfo> rooms = new List<RoomInfo>();
	public static bool reachable = true;

	public static void Join(RoomInfo room, PhotonPlayer player) {
		room.PlayerCount++;
		Broadcast("OnPhotonPlayerConnected", player);
	}

	internal static void Broadcast(string message, object value) {
		foreach (GameObject go in GameObject.all.ToArray()) {
			if (go.activeInHierarchy) {
				go.SendMessage(message, value);
			}
		}
	}
}
