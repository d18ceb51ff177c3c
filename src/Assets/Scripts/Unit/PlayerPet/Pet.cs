/*
 * Pet that follows the player and, unless it flies, chases nearby ground monsters and gold. In
 * each physics step, attackUpdate picks a target and points follow at it, and pickUpGoldUpdate
 * points follow at targetGold when no monster is held. followingUpdate then smooths the body
 * toward follow. Attacks play a Spine animation whose events are forwarded by name through
 * SendMessage, and the child PetWeapon deals the damage. set must be called after the pet is
 * obtained from the pool, to load the skeleton and the follow target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class Pet : UnitPhysics, IPoolItem
{
    [HideInInspector]
    public Gold targetGold;
    public Transform follow;
    protected bool flying;
    /// <summary>
    /// The transform passed to set; follow falls back to it whenever no gold or monster target is
    /// held.
    /// </summary>
    protected Transform originFollow;
    [SerializeField]
    protected PetWeapon weapon;

    protected ItemPickUp pickUp;
    Vector2 smoothVelocity;
    SkeletonAnimation spineAnimation;

    Shadow shadow;
    
    EncInt pickUpGold;
    Vector2 _pauseVelocity;
    protected bool CanAttack;
    protected bool IsAttacking;
    protected float leftAttackDelay;
    protected Unit attackTargetMonster;

    float _pickUpRange;
    /// <summary>
    /// Also caps how far in x from originFollow the pet chases gold and how far away a monster may
    /// be targeted; 0 or less turns coin pickup off.
    /// </summary>
    public float PickUpRange
    {
        get
        {
            return _pickUpRange;
        }
        
        set
        {
            _pickUpRange = value;
            pickUp.canPickupCoin = value > 0;
        }
    }
    public EncFloat PickUpGold;

    public EncFloat AttackSpeed;
    
    
    /// <summary>
    /// Reads a stat of the equipped pet from the current character's pet slot, at that slot's
    /// level.
    /// </summary>
    public float this[Option option]
    {
        get
        {
            var itemSlot = Character.Current.getSlot((int)Item.Slot.Pet);
            var code = (Item.Code) itemSlot.Code;
            return code.GetData()[itemSlot.Level, option];
        }
    }
    

    protected override void Awake()
    {
        base.Awake();

        spineAnimation = GetComponent<SkeletonAnimation>();
        pickUp = GetComponent<ItemPickUp>();

        // Stopping first keeps only one blink loop running.
        StopCoroutine("coBlinkUpdate");
        StartCoroutine("coBlinkUpdate");
    }

    public void AwakePoolItem()
    {
        UseGravity = true;

        createShadow();
        GameMap.RegisterPauseListener(onPause, onResume);

        IsAttacking = false;
        targetGold = null;
        attackTargetMonster = null;
    }

    public void OnReleasePoolItem()
    {
        releaseShadow();
    }

    public virtual void onPause()
    {
        spineAnimation.state.TimeScale = 0f;

        // Velocity is saved and zeroed so the body does not drift during the pause; onResume
        // restores it.
        _pauseVelocity = rigidbody2D.velocity;
        rigidbody2D.velocity = Vector2.zero;
    }

    public virtual void onResume()
    {
        spineAnimation.state.TimeScale = 1f;
        rigidbody2D.velocity = _pauseVelocity;
    }

    void onSpineEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // Each Spine event name is used as a method name, so an event named OnHitAnimation calls
        // OnHitAnimation; DontRequireReceiver ignores names with no matching method.
        gameObject.SendMessage(e.Data.Name, e, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void OnStartAttackAnimation (Spine.Event e)
    {
        IsAttacking = true;
        // Clears the weapon's hit flag so this swing can deal damage once.
        weapon.hitedMonster = false;
    }

    protected virtual void OnHitAnimation (Spine.Event e)
    {

    }

    protected virtual void OnCompleteAttackAnimation (Spine.Event e)
    {
        IsAttacking = false;
    }


    public Pet @set (Item.Code petCode, Transform follow)
    {
        spineAnimation.skeletonDataAsset = ObjectPool.GetResource<SkeletonDataAsset>(petCode.ToString());

        spineAnimation.skeletonDataAsset.Reset();
        spineAnimation.Reset();

        // Only skeletons with an Attack animation get their Weapon bone hooked to the weapon.
        CanAttack = spineAnimation.skeleton.Data.FindAnimation("Attack") != null;

        // Removing before adding keeps repeated set calls from subscribing twice.
        spineAnimation.state.Event -= onSpineEvent;
        spineAnimation.state.Event += onSpineEvent;
        
        if(CanAttack)
        {
            weapon.follower.bone = spineAnimation.skeleton.FindBone("Weapon");
            weapon.boxFollower.slotName = "Weapon";
            weapon.boxFollower.HandleReset(weapon.boxFollower.skeletonRenderer);
        }
        
        this.follow = follow;
        this.originFollow = follow;
        transform.position = follow.position;
        
        // Pets with the Fly option ignore gravity and, in FixedUpdate, never attack or chase gold.
        flying = petCode.GetData().HasOption(Option.Fly);
        UseGravity = !flying;
        
        return this;
    }
    
    protected override void FixedUpdate()
    {
        if(GameMap.Pause || GameMap.Player.HP <= 0)
            return;

        // While an attack plays, the pet neither moves nor retargets; OnCompleteAttackAnimation
        // ends this.
        if(IsAttacking == false)
        {
            base.FixedUpdate();
            
            if(flying == false)
            {
                attackUpdate();
                if(attackTargetMonster == null)
                    pickUpGoldUpdate();
            }

            followingUpdate();
        }
    }
    
    protected virtual void followingUpdate ()
    {
        if(follow == null)
            return;

        // Chasing gold uses no dead zone and a shorter smoothing time, so the pet closes in fully
        // and faster.
        var followRange = targetGold != null ? 0f : 0.5f;
        var smoothTime = targetGold != null ? 0.5f : 0.63f;
        
        // follow must carry a Rigidbody2D; the y target sits 1 unit above it.
        var targetX = follow.GetComponent<Rigidbody2D>().position.x;
        var targetY = follow.GetComponent<Rigidbody2D>().position.y + 1f;
        var distance = Vector2.Distance(follow.GetComponent<Rigidbody2D>().position, rigidbody2D.position);
        var moveX = Mathf.SmoothDamp(rigidbody2D.position.x, targetX, ref smoothVelocity.x, smoothTime);
        var moveY = Mathf.SmoothDamp(rigidbody2D.position.y, targetY, ref smoothVelocity.y, smoothTime);

        if(attackTargetMonster != null)
        {
            // With a monster target, x advances at a fixed 4.25 units per second instead of
            // smoothing, e.g. 0.085 per step at a 0.02 fixed step.
            moveX = rigidbody2D.position.x + 4.25f * Time.fixedDeltaTime * (targetX < rigidbody2D.position.x ? -1 : 1);
        }

        var position = rigidbody2D.position.ToVector3();
        // Inside followRange, or with no horizontal smoothing velocity, the pet idles, but y is
        // still smoothed below.
        if(distance >= followRange && smoothVelocity.x != 0)
        {
            if(targetX <= rigidbody2D.position.x)
            {
                targetX += followRange;
                Direction = Left;
            }
            else 
            {
                targetX -= followRange;
                Direction = Right;
            }

            position.x = moveX;

            if(IsAttacking == false && spineAnimation.IsPlaying("Move") == false)
                spineAnimation.Play("Move", true);
        }
        else
        {
            if(IsAttacking == false && spineAnimation.IsPlaying("Idle") == false)
                spineAnimation.Play("Idle", true);
        }

        position.y = moveY;
        rigidbody2D.position = position;
    }

    protected virtual void pickUpGoldUpdate ()
    {
        if(targetGold != null)
        {
            // Gold that lies farther in x from originFollow than PickUpRange is abandoned.
            if(PickUpRange < transform.position.DistanceX(originFollow.position))
            {
                targetGold = null;
                follow = originFollow;
            }
            else if(targetGold.GetComponent<Collider2D>().enabled == false)
            {
                targetGold = null;
                return;
            }
            else
            {
                follow = targetGold.transform;
            }
        }
        else
        {
            follow = originFollow;
        }
    }

    protected virtual void attackUpdate ()
    {
        leftAttackDelay -= Time.fixedDeltaTime;
        // A live target is kept; a new one is sought only when none is held or the current one has
        // died.
        if(attackTargetMonster == null || attackTargetMonster.HP <= 0)
            attackTargetMonster = findAttackTarget();

        if(attackTargetMonster == null)
        {
            follow = originFollow;
            return;
        }

        follow = attackTargetMonster.transform;

        var distance = Vector2.Distance(attackTargetMonster.transform.position, transform.position);
        // The attack starts only within 0.5 units of the target and with a monster collider inside
        // a circle of radius 0.25.
        if(distance <= 0.5f && Physics2D.OverlapCircle(transform.position, 0.25f, Layer.MonsterMasks))
        {
            spineAnimation.Play("Attack", false);
            IsAttacking = true;
        }
    }

    protected virtual Unit findAttackTarget ()
    {
        // AttackSpeed of 0 or less disables attacks, and a positive leftAttackDelay holds off new
        // targets.
        if(AttackSpeed <= 0) return null;
        if(0 < leftAttackDelay) return null;
        
        Unit target = GameMap.AnyMonster;
        // Only GameMap.AnyMonster is considered, and flying monsters are skipped.
        if(target == null || (target is FlyingMonster)) return null;
        
        var distance = Vector2.Distance(target.transform.position, transform.position);
        if(distance > PickUpRange) return null;
        
        return target;
    }

    IEnumerator coBlinkUpdate ()
    {
        while(true)
        {
            yield return new WaitForSeconds(1);

            // Once per second a chance roll of 30 may queue Blink on track 0, followed by a
            // further 0.25 second wait.
            if(MathUtil.Chance(30) && spineAnimation.HasAnimation("Blink"))
            {
                spineAnimation.AddAnimation("Blink", false, 0);
                yield return new WaitForSeconds(0.25f);
            }
        }   
    }

    protected void createShadow ()
    {
        // Both shadow helpers do nothing when already in the wanted state, so each pool cycle
        // holds at most one shadow.
        if(shadow == null)
        {
            shadow = ObjectPool.Obtain("Shadow").GetComponent<Shadow>();
            shadow.autoSize = true;
            shadow.set(transform);
        }
    }

    protected void releaseShadow ()
    {
        if(shadow != null)
        {
            ObjectPool.Release(shadow.gameObject);
            shadow = null;
        }
    }
}
