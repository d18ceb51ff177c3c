// Stand-in for Photon PUN classic (no Photon server here): PhotonNetwork, an offline room.
// Connecting and joining succeed at once; their callbacks (OnConnectedToMaster, OnJoinedLobby, OnJoinedRoom) reach every
// MonoBehaviour that declares them a frame later, as PUN sends them by message. This client is the only player and the master.
// Sent (stand-in only) lists the RPCs this client has sent, by method name, oldest first.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	public static IPunPrefabPool PrefabPool;
	public static readonly PhotonPlayer player = new PhotonPlayer(1, true);
	public static bool connected { get; private set; }
	public static bool inRoom { get; private set; }
	public static bool isMasterClient { get { return true; } }
	public static readonly List<string> Sent = new List<string>();
	static int lastViewID;
	static readonly List<string> queued = new List<string>(), due = new List<string>();

	static PhotonNetwork()
	{
		Engine.OnReset += () => { PrefabPool = null; connected = inRoom = false; lastViewID = 0; Sent.Clear(); queued.Clear(); due.Clear(); };
		Engine.OnEndFrame += () => { due.AddRange(queued); queued.Clear(); };
		Engine.OnUpdate += () => { var now = due.ToArray(); due.Clear(); foreach (var m in now) Send(m); };
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connected) return false;
		connected = true;
		queued.Add("OnConnectedToMaster");
		queued.Add("OnJoinedLobby");
		return true;
	}

	public static bool JoinRandomRoom() { return Join(); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null) { return Join(); }
	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null) { return Join(); }

	static bool Join()
	{
		if (inRoom) return false;
		connected = inRoom = true;
		queued.Add("OnJoinedRoom");
		return true;
	}

	public static int AllocateViewID() { return player.ID * 1000 + ++lastViewID; }
	public static int GetPing() { return 0; }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group = 0)
	{
		return inRoom && PrefabPool != null ? PrefabPool.Instantiate(prefabName, position, rotation) : null;
	}

	// a callback: a message to every MonoBehaviour of the active objects
	static void Send(string method)
	{
		foreach (var b in Engine.behaviours.ToArray())
			if (b.awoken && b.gameObject.activeInHierarchy) Messages.Invoke(b, method);
	}

	// an RPC: the [PunRPC] method of that name, with a trailing PhotonMessageInfo filled when it takes one
	internal static void RPC(Component target, string name, object[] args, PhotonView view)
	{
		for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || !m.IsDefined(typeof(PunRPC), true)) continue;
				var ps = m.GetParameters();
				if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
					args = [.. args, new PhotonMessageInfo(player, view)];
				if (ps.Length != args.Length) continue;
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				return;
			}
	}
}
