/*
 * Acts as the Photon prefab pool and spawns a networked player for each client that joins a room.
 * On joining, the local client allocates a view ID and sends a buffered CreatePlayer RPC. Every
 * client runs CreatePlayer, including the sender and clients that join later. CreatePlayer takes a
 * pooled object, attaches a PhotonView observed by a PlayerView, applies the loadout to skin and
 * character data, and registers the object under the view ID. Destroy detaches those network
 * components before returning the object to ObjectPool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotonCloudManager : Photon.PunBehaviour, IPunPrefabPool
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one held here.
    /// </summary>
    static PhotonCloudManager self;
    

    [System.Serializable]
    public class PlayerInfo
    {
        
    }
    

    /// <summary>
    /// Spawned players keyed by their allocated view ID; Dictionary.Add throws if the same ID
    /// arrives twice.
    /// </summary>
    Dictionary<int, PlayerBase> playerList = new Dictionary<int, PlayerBase>();

    
    // ######################## method ########################
    
    void Awake ()
    {
        self = this;
        DontDestroyOnLoad (self);
        // Registering as PrefabPool sends PhotonNetwork's instantiate and destroy requests to this
        // object's Instantiate and Destroy.
        PhotonNetwork.PrefabPool = this;
    }

    public void Destroy (GameObject gameObject)
    {
        // The network components are removed before pooling so the next Obtain starts without
        // them; CreatePlayer attaches fresh ones.
        gameObject.DetachComponent<PlayerView>();
        gameObject.DetachComponent<PhotonView>();
        
        ObjectPool.Release(gameObject);
    }

    public GameObject Instantiate (string prefabId, Vector3 position, Quaternion rotation)
    {
        return null;
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        base.OnPhotonPlayerDisconnected (otherPlayer);
    }

    public override void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected (newPlayer);
    }

    public override void OnJoinedRoom ()
    {
        base.OnJoinedRoom ();
        
        createPlayer ();
    }

    void createPlayer ()
    {
        // Sends a fixed loadout: an orc gunner with a P90 at level 1 and no pet.
        var createPlayer = new Packet.CreatePlayer();
        createPlayer.Class = (int) Unit.Class.Gunner;
        createPlayer.Species = (int) Unit.Species.Orc;
        createPlayer.Weapon = (int) Item.Code.P90;
        createPlayer.Pet = 0;
        createPlayer.Level = 1;
        
        // The view ID is allocated by the sender and carried in the RPC so each client gives its
        // copy the same ID; AllBuffered also delivers the call to clients that join later.
        int viewId = PhotonNetwork.AllocateViewID();
        photonView.RPC ("CreatePlayer", PhotonTargets.AllBuffered, new object[]{viewId, PhotonNetwork.player, createPlayer});
    }

    [PunRPC] void CreatePlayer (int id, PhotonPlayer photonPlayer, Packet.CreatePlayer createPlayer)
    {
        // GameMap.Player is captured before the new player is set up so it can be written back
        // below when the new player is remote.
        var localPlayer = GameMap.Player;
        var newPlayer = ObjectPool.Obtain("Gunner").GetComponent<PlayerBase>();
        playerList.Add(id, newPlayer);

        newPlayer.transform.position = Vector3.zero;
                
        var photonView = newPlayer.AttachComponent<PhotonView>();
        if(photonView.ObservedComponents == null) 
            photonView.ObservedComponents = new List<Component>();
        // PlayerView is added as an observed component so its OnPhotonSerializeView streams
        // position and speed through this view.
        photonView.ObservedComponents.Add(photonView.gameObject.AttachComponent<PlayerView>());
        photonView.synchronization = ViewSynchronization.Unreliable;
        
        // The first PhotonView on the object or its children takes the shared ID, so RPCs sent to
        // that ID reach the matching object on each client.
        var photonViews = newPlayer.GetComponentsInChildren<PhotonView>();
        photonViews[0].viewID = id;
        photonViews[0].instantiationId = id;
        
        var skin = newPlayer.GetComponent<PlayerSkin>();
        skin.Species = (Unit.Species) createPlayer.Species;
        skin.Class = (Unit.Class) createPlayer.Class;
        skin.Weapon = (Item.Code) createPlayer.Weapon;


        // Only remote players are stored as OtherPlayer; the local player stays in GameMap.Player.
        if(photonPlayer.isLocal == false)
        {
            GameMap.OtherPlayer = newPlayer;
            GameMap.Player = localPlayer;
        }

        var characterData = new CharacterData();
        characterData.Class = createPlayer.Class;
        characterData.Species = createPlayer.Species;
        characterData.HP = 1f;
        var weaponSlot = new ItemSlot();
        weaponSlot.Code = createPlayer.Weapon;
        // Starting durability is read from row 1 of the weapon's data table for the Bullets
        // option.
        weaponSlot.Durability = (int) ((Item.Code) createPlayer.Weapon).GetData()[1, Option.Bullets];
        characterData.equip((int) Item.Slot.Weapon, weaponSlot);
        newPlayer.linkData(characterData, true);


        GameMapNetwork.Register(newPlayer, id);
    }
}
