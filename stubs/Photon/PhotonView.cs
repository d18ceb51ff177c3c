// Stand-in for Photon PUN classic (no Photon server here): PhotonView. RPC runs the [PunRPC] method of that name on this
// object's components here for AllBuffered; Others reach nobody, as no other player is ever in the room. Every RPC sent is noted in PhotonNetwork.Sent.
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int instantiationId;
	public ViewSynchronization synchronization;
	public List<Component> ObservedComponents;

	public bool isMine { get { var owner = viewID / 1000; return owner == PhotonNetwork.player.ID || owner == 0 && PhotonNetwork.isMasterClient; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.Sent.Add(methodName);
		if (target == PhotonTargets.Others) return;
		foreach (var c in GetComponents<MonoBehaviour>())
			PhotonNetwork.RPC(c, methodName, parameters);
	}
}
