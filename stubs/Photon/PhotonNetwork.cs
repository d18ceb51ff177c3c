// Stand-in for Photon PUN classic (no Photon server here): PhotonNetwork, an offline room.
// Joining succeeds at once; its callback OnJoinedRoom reaches every MonoBehaviour that declares it a frame later, as PUN sends it by message. This client is the only player and the master.
// Sent (stand-in only) lists the RPCs this client has sent, by method name, oldest first.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	public static IPunPrefabPool PrefabPool;
	public static readonly PhotonPlayer player = new PhotonPlayer(1, true);
	public static bool inRoom { get; private set; }
	public static bool isMasterClient { get { return true; } }
	public static readonly List<string> Sent = new List<string>();
	static int lastViewID;
	static readonly List<string> queued = new List<string>(), due = new List<string>();

	static PhotonNetwork()
	{
		Engine.OnReset += () => { PrefabPool = null; inRoom = false; lastViewID = 0; Sent.Clear(); queued.Clear(); due.Clear(); };
		Engine.OnEndFrame += () => { due.AddRange(queued); queued.Clear(); };
		Engine.OnUpdate += () => { var now = due.ToArray(); due.Clear(); foreach (var m in now) Send(m); };
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
	{
		if (inRoom) return false;
		inRoom = true;
		queued.Add("OnJoinedRoom");
		return true;
	}

	public static int AllocateViewID() { return player.ID * 1000 + ++lastViewID; }
	public static int GetPing() { return 0; }

	// a callback: a message to every MonoBehaviour of the active objects
	static void Send(string method)
	{
		foreach (var b in Engine.behaviours.ToArray())
			if (b.awoken && b.gameObject.activeInHierarchy) Messages.Invoke(b, method);
	}

	// an RPC: the [PunRPC] method of that name
	internal static void RPC(Component target, string name, object[] args)
	{
		for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || !m.IsDefined(typeof(PunRPC), true)) continue;
				if (m.GetParameters().Length != args.Length) continue;
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				return;
			}
	}
}
