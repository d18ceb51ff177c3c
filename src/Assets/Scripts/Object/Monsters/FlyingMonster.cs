/*
 * Keeps a monster hovering at a set height above the ground under it while alive, and lets it fall
 * once it dies. Awake picks a height offset once per instance, init places the monster at that
 * height and faces it toward the player, and each physics step snaps it to the platform hit by a
 * downward ray.
 */
using UnityEngine;

public class FlyingMonster : Monster
{
    public float flyHeight;
    public bool randomHeight = true;
    protected float randomedHeight;

    protected override void Awake()
    {
        base.Awake();
        // The offset lies within ±0.35 and persists across init calls.
        if(randomHeight)
            randomedHeight = MathUtil.random(-0.35f, 0.35f);
        else
            randomedHeight = 0f;
    }

    public override void init()
    {
        base.init();

        transform.SetLocalY(flyHeight + randomedHeight);//몬스터를 띄우는 높이
        rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0);
        if (GameMap.Player != null)
            Direction = (GameMap.Player.transform.position.x < transform.position.x) ? UnitPhysics.Left : UnitPhysics.Right;
        UseGravity = false;
    }

    protected override void onDie()
    {
        base.onDie();
        // Restoring physics and gravity lets the corpse fall.
        enablePhysics = true;
        UseGravity = true;
    }

    protected override void FixedUpdate()
    {
        if( GameMap.Pause || GameMap.Current == null)
            return;

        base.FixedUpdate();
        if (HP > 0)
        {
            /*Raycast빔을 쏴서 지형 찾기.*/
            RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 10f, Layer.PlatformMask);
            if (hit.collider != null)
            {
                // Ground at 2, flyHeight 1.5 and offset 0.2 give y = 3.7.
                rigidbody2D.position = new Vector3(rigidbody2D.position.x, hit.point.y + flyHeight + randomedHeight);
            }
            else
            {
                Log.Error("Could not find ground");
            }
            
            // Zero horizontal velocity keeps the previous facing.
            if(rigidbody2D.velocity.x < 0)
                Direction = UnitPhysics.Left;
            else if(rigidbody2D.velocity.x > 0)
                Direction = UnitPhysics.Right;
        }
    }
}
