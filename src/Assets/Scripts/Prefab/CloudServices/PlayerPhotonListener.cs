/*
 * Implements IPunObservable with an empty OnPhotonSerializeView, so an observing PhotonView writes
 * and reads nothing.
 */
using UnityEngine;

public class PlayerPhotonListener : MonoBehaviour, IPunObservable {
    public void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ) {}
}
