/*
 * Keeps one player in step across clients. The owner streams position and speed and turns local
 * jump, move, attack and skill events into RPCs for the other clients. Remote copies replay those
 * RPCs and, in Update, use the streamed position to steer toward where the owner is. Awake
 * subscribes to PlayerBase events, so PlayerBase, PhotonView and Rigidbody2D must already be on
 * the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerView : MonoBehaviour {
    PlayerBase player;
    PhotonView view;
    /// <summary>
    /// Last position streamed from the owner, and the local position at the moment it arrived;
    /// Update compares the two.
    /// </summary>
    Vector3 latestCorrectPos;
    Vector3 onUpdatePos;
    float playerSpeed;
    new Rigidbody2D rigidbody2D;
    /// <summary>
    /// True between a remote move-start and move-stop RPC; while set, Update does not stop the copy
    /// for overshooting.
    /// </summary>
    bool isMoving;

    List<Vector2> attackedList = new List<Vector2>();


    void Awake ()
    {
        player = GetComponent<PlayerBase>();
        view = GetComponent<PhotonView>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        
        player.OnJump += onJump;
        player.OnMoveStart += onMoveStart;
        player.OnMoveStop += onMoveStop;
        player.OnAttackNetwork += onAttack;
        player.OnDoSkill += onDoSkill;
    }

    public void clean ()
    {
    }

    public void Update ()
    {
        // The owner's copy is driven by local input, so only remote copies are corrected.
        if(view.isMine)
            return;

        var needCorrect = latestCorrectPos.x != onUpdatePos.x;
        if(needCorrect)
        {
            var isOverCorrect = false;
            // Overshoot means the body is still moving in a direction that has already passed the
            // streamed x.
            if(0 < rigidbody2D.velocity.x && latestCorrectPos.x <= onUpdatePos.x)
                isOverCorrect = true;
            else if(rigidbody2D.velocity.x < 0 && onUpdatePos.x <= latestCorrectPos.x)
                isOverCorrect = true;
            
            if(isOverCorrect && isMoving == false)
            {
                rigidbody2D.velocity = new Vector2(0f, rigidbody2D.velocity.y);
                player.stopMove(false);
            }

            // Example: streamed x is 5 and captured x is 3. The gap of 2 exceeds 1, and 3 < 5, so
            // the copy moves at +playerSpeed toward the owner.
            if(onUpdatePos.DistanceX(latestCorrectPos) > 1f && onUpdatePos.x != latestCorrectPos.x)
                player.move(playerSpeed * (onUpdatePos.x < latestCorrectPos.x ? 1 : -1), false);
        }
    }

    void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
    {
        if(stream.isWriting)
        {
            // The reading branch must receive in this same order, and it casts the second value to
            // float.
            stream.SendNext(transform.position);
            stream.SendNext(player.SpeedAbility);
        }
        else
        {
            var position = (Vector3) stream.ReceiveNext();
            playerSpeed = (float) stream.ReceiveNext();
            latestCorrectPos = position;
            onUpdatePos = transform.position;
        }
    }

    void onAttack (Vector2 direction, int monsterID, Vector2 rayLocalPosition)
    {
        // PhotonTargets.Others keeps the sender from repeating an action it has already performed
        // locally.
        view.RPC ("onAttackRPC", PhotonTargets.Others, new object[]{direction, monsterID, rayLocalPosition});
    }

    [PunRPC] void onAttackRPC (Vector2 direction, int monsterID, Vector2 rayLocalPosition)
    {
        player.attackNetwork (direction, monsterID, rayLocalPosition);
    }

    void onJump ()
    {
        view.RPC ("onJumpRPC", PhotonTargets.Others, new object[]{transform.position, rigidbody2D.velocity, view.viewID, PhotonNetwork.player});
    }
    [PunRPC] void onJumpRPC (Vector3 position, Vector2 velocity, int id, PhotonPlayer photonPlayer)
    {
        // The sender's velocity is applied after jump so the copy follows the same arc.
        player.jump(velocity.y, false);
        rigidbody2D.velocity = velocity;
        Debug.Log("Ping:" + PhotonNetwork.GetPing());
    }

    void onMoveStart ()
    {
        view.RPC ("onMoveStartRPC", PhotonTargets.Others, new object[]{transform.position, rigidbody2D.velocity, view.viewID, PhotonNetwork.player});
    }
    [PunRPC] void onMoveStartRPC (Vector3 position, Vector2 velocity, int id, PhotonPlayer photonPlayer)
    {
        player.move(velocity.x, false);
        isMoving = true;
    }

    void onMoveStop ()
    {
        view.RPC ("onMoveStopRPC", PhotonTargets.Others, new object[]{transform.position, rigidbody2D.velocity, view.viewID, PhotonNetwork.player});
    }
    [PunRPC] void onMoveStopRPC (Vector3 position, Vector2 velocity, int id, PhotonPlayer photonPlayer)
    {
        // The stop position becomes the correction target so Update can pull the copy to where the
        // owner halted.
        latestCorrectPos = position;
        onUpdatePos = transform.position;
        player.stopMove(false);
        isMoving = false;
    }

    void onDoSkill (int skillCode)
    {
        view.RPC ("onDoSkillRPC", PhotonTargets.Others, new object[]{skillCode, player.skill[(Skill.Code)skillCode].Level});
    }
    [PunRPC] void onDoSkillRPC (int skillCode, int skillLevel)
    {
        player.doSkill ((Skill.Code) skillCode);
    }
}
