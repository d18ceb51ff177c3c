// Stand-in for Photon PUN classic (no Photon server here): the small types: PhotonPlayer, PhotonStream, PhotonMessageInfo, targets, interfaces, [PunRPC], room options.
using System;
using System.Collections.Generic;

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
	public PhotonStream(bool write) { isWriting = write; }
	public void SendNext(object value) { values.Enqueue(value); }
	public object ReceiveNext() { return values.Dequeue(); }
}

public struct PhotonMessageInfo { }

public enum PhotonTargets { Others, AllBuffered }
public enum ViewSynchronization { Unreliable }

public interface IPunPrefabPool { }

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class RoomOptions { }
public class TypedLobby { }
