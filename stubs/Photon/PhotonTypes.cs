// Stand-in for Photon PUN classic (no Photon server here): the small types: PhotonPlayer, PhotonStream, PhotonMessageInfo, targets, interfaces, [PunRPC], room options.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonPlayer
{
	public readonly int ID;
	public readonly bool isLocal;
	public PhotonPlayer(int id, bool isLocal) { ID = id; this.isLocal = isLocal; }
}

// The values one side writes, in order, for the other side to read.
public class PhotonStream
{
	readonly Queue<object> values = new Queue<object>();
	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }
	public PhotonStream(bool write) { isWriting = write; }
	public void SendNext(object value) { values.Enqueue(value); }
	public object ReceiveNext() { return values.Dequeue(); }
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer sender, PhotonView view) { this.sender = sender; photonView = view; }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer }
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }

public interface IPunPrefabPool
{
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	void Destroy(GameObject gameObject);
}

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class RoomOptions { public byte MaxPlayers; }
public class TypedLobby { public static readonly TypedLobby Default = new TypedLobby(); }
