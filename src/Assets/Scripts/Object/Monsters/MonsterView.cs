/*
 * Keeps a monster in step across Photon clients through a shared packet. The master client writes
 * velocity, position and target ID each physics step, and other clients read it back. Other
 * clients copy only the horizontal velocity and steer with monster.move when their x position
 * differs from the packet's.
 */
using UnityEngine;

public class MonsterView : MonoBehaviour
{
    public Packet.Monster Packet;
    private Monster monster;

    private Rigidbody2D rigidbody2D;
    private Transform transform;

    private Vector2 latestCorrectPos;
    
    void Awake()
    {
        monster = GetComponent<Monster>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        transform = GetComponent<Transform>();
    }

    void FixedUpdate()
    {
        if (PhotonNetwork.isMasterClient)
        {
            Packet.VelocityX = rigidbody2D.velocity.x;
            Packet.VelocityY = rigidbody2D.velocity.y;
            Packet.X = transform.position.x;
            Packet.Y = transform.position.y;

            Packet.TargetPlayerID = GameMapNetwork.GetPlayerID(monster.TargetPlayer);
        }
        else
        {
            rigidbody2D.velocity = new Vector2(Packet.VelocityX, rigidbody2D.velocity.y);

            latestCorrectPos.x = Packet.X;
            latestCorrectPos.y = Packet.Y;

            // Any exact difference in x triggers steering; the code never sets the position
            // directly to the packet's values.
            bool shouldCorrect = transform.position.x != latestCorrectPos.x;
            if (shouldCorrect)
            {
                var targetPlayer = GameMapNetwork.GetPlayer(Packet.TargetPlayerID);
                if (targetPlayer != null)
                {                    
                    // 이동 방향은 왼쪽인데 플레이어가 몬스터보다 오른쪽에 있다면,?
                    if (rigidbody2D.velocity.x < 0 && transform.position.x < targetPlayer.transform.position.x - MathUtil.random(0.4f, 0.75f))
                    {                        
                        monster.move(monster.SpeedAbility, false);
                    }

                    // 이동 방향은 오른쪽인데 플레이어가 몬스터보다 왼쪽에 있다면,?
                    else if (0 < rigidbody2D.velocity.x && targetPlayer.transform.position.x + MathUtil.random(0.4f, 0.75f) < transform.position.x)
                    {
                        monster.move(-monster.SpeedAbility, false);
                    }
                }
                else
                {
                    // Without a known target, the monster moves toward the master's reported x
                    // position.
                    monster.move(transform.position.x < latestCorrectPos.x ? monster.SpeedAbility : -monster.SpeedAbility, false);
                }
            }
        }
    }
}
