using UnityEngine;

// Walks a monster toward its target player: while Enabled it turns back whenever the player gets behind it, or starts it
// when it stands; ForcedUpdate has it re-aimed and moved on the next update (the AI calls it after dashes and knock-backs,
// while slowed, and as a run starts, just before it sets the run on). While it is not Enabled (an attack, a sync-moving
// unit that walks by its animation) nothing moves the monster, so a knock-back does not cut an attack short.
public class FollowPlayer : MonoBehaviour
{
    const float Margin = 0.5f;

    public bool Enabled;
    Monster monster;
    bool forced;

    void Awake()
    {
        monster = GetComponent<Monster>();
    }

    public int PlayerDirection
    {
        get
        {
            var target = monster.TargetPlayer;
            return target == null || transform.position.x <= target.transform.position.x ? 1 : -1;
        }
    }

    public void ForcedUpdate()
    {
        forced = true;
    }

    void Update()
    {
        if (!Enabled || GameMap.Pause || monster.TargetPlayer == null)
            return;
        float velocityX = monster.rigidbody2D.velocity.x;
        float distanceX = monster.TargetPlayer.transform.position.x - transform.position.x;
        if (forced || velocityX == 0 || velocityX < 0 && Margin < distanceX || 0 < velocityX && distanceX < -Margin)
            monster.move(monster.SpeedAbility * PlayerDirection);
        forced = false;
    }
}
