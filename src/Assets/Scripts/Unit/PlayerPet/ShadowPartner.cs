/*
 * Temporary black copy of the player that mirrors the player's jumps, attacks and aim and follows
 * them sideways. init borrows the player's data and species, subscribes to the player's events,
 * takes a pooled shuriken as its weapon and starts coTimer. coTimer counts down the skill's
 * Duration and then releases the partner. HP always reads as 1 and ignores writes. Damage is the
 * player's Damage times the skill's Damage option. Release unsubscribes from the player and
 * returns the shuriken.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ShadowPartner : PlayerBase {
    private PlayerBase follow;
    private Vector2 smoothVelocity;
    private UnitState followState;
    private Shuriken shuriken;
    private float leftTime;

    public ShadowPartner() {
    }
    public override void init() {
        follow = GameMap.Player;
        // GameMap.Player is saved and restored around base.init so that it still points at the
        // real player afterwards, whatever base.init does to it.
        PlayerBase player = GameMap.Player;
        base.init();
        GameMap.Player = player;
        followState = follow.GetComponent<UnitState>();
        // Removing each handler before adding it keeps a reused pooled partner from being
        // subscribed twice.
        follow.OnJump -= onJumpOwner;
        follow.OnJump += onJumpOwner;
        follow.OnAttack -= onAttackOwner;
        follow.OnAttack += onAttackOwner;
        follow.OnAim -= onAimOwner;
        follow.OnAim += onAimOwner;
        linkData(follow.getData(), false);
        skin.Species = follow.Species;
        skin.hideAllClass();
        skin.Color = UnityEngine.Color.black;
        shuriken = ObjectPool.Obtain("Shuriken", weaponBone).GetComponent<Shuriken>();
        shuriken.Owner = this;
        // Duration is read only once here, so later changes to the skill do not affect a partner
        // that is already active.
        leftTime = follow.skill[Skill.Code.ShadowPartner][Option.Duration];
        ObjectPool.Obtain("ShadowPartnerEffect", null).transform.position = follow.transform.position;
        StartCoroutine("coTimer");
        Audio.Play("ShadowPartnet", 0f);
    }

    public override void OnReleasePoolItem() {
        base.OnReleasePoolItem();
        follow.OnJump -= onJumpOwner;
        follow.OnAttack -= onAttackOwner;
        follow.OnAim -= onAimOwner;
        ObjectPool.Release(shuriken.gameObject);
        DOTween.Kill(gameObject, false);
    }

    /// <summary>
    /// Empty override, so this partner gets no HP bar.
    /// </summary>
    protected override void createHPBar(){
    }
    private void onJumpOwner() {
        // The player's x velocity is copied before jumping so the partner's jump arcs the same way
        // as the player's.
        rigidbody2D.velocity = new Vector2(follow.rigidbody2D.velocity.x, rigidbody2D.velocity.y);
        jump(follow.JumpAbility, true);
    }

    protected virtual void onAttackOwner(Vector3 direction) {
        // The shuriken takes the player's weapon data each time. The shot fires 0.25 s later with
        // the partner's scaled Damage, and the delayed call is tagged with this object so that
        // releasing the partner kills it.
        shuriken.linkData(follow.EquippedWeapon.getData());
        lookAtDirection(direction);
        shuriken.readyFire();
        DOVirtual.DelayedCall(0.25f, () => {
            shuriken.PlayersDamage = this.Damage;
            shuriken.fire();
            Audio.Play("Shuriken", 0f);
        }, true).SetId(gameObject);
        swingMotion();
    }

    private void onAimOwner(Vector3 direction) {
        lookAtDirection(direction);
    }

    private IEnumerator coTimer() {
        // Time only runs down on unpaused frames. At zero the partner is released first, and the
        // effect then appears at its last position.
        while (0f < leftTime) {
            while (GameMap.Pause) {
                yield return null;
            }
            leftTime -= Time.deltaTime;
            yield return null;
        }
        ObjectPool.Release(gameObject);
        ObjectPool.Obtain("ShadowPartnerEffect", null).transform.position = transform.position;
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        followingUpdate();
    }

    protected virtual void followingUpdate() {
        if (follow == null || GameMap.Pause) {
            return;
        }
        state.Aiming = followState.Aiming;
        state.Attacking = followState.Attacking;
        float minDistance = 0.85f;
        float smoothTime = 0.85f;
        float targetX = follow.transform.position.x;
        // Only smoothVelocity.x is used from this call and the returned position is discarded.
        Mathf.SmoothDamp(transform.position.x, targetX, ref smoothVelocity.x, smoothTime);
        // This is a 3D distance, so a vertical gap alone of at least 0.85 keeps the partner moving
        // at the player's full speed toward the player's x.
        if (Vector3.Distance(follow.transform.position, transform.position) >= minDistance && smoothVelocity.x != 0f) {
            if (targetX <= transform.position.x) {
                move(-follow.SpeedAbility, true);
            } else {
                move(follow.SpeedAbility, true);
            }
        } else {
            stopMove(true);
        }
    }

    /// <summary>
    /// Any equipped weapon is replaced by a fresh pooled shuriken of the given code linked to the
    /// slot data. With resetValue, the slot's durability is set to 1.
    /// </summary>
    protected override void onEquipWeapon(Item.Code weaponCode, ItemSlot data, bool resetValue = true) {
        GameObject weapon = ObjectPool.Obtain("Shuriken", weaponBone);
        weapon.transform.localScale = Vector3.one;
        shuriken = weapon.GetComponent<Shuriken>();
        shuriken.setShuriken(weaponCode);
        shuriken.linkData(data);
        shuriken.Owner = this;
        if (resetValue) {
            data.Durability = 1;
        }
    }

    /// <summary>
    /// Swings the weapon bone 170 degrees over 0.03 s, negated when facing left, plays a sound,
    /// then swings back over 0.2 s and clears Attacking when done.
    /// </summary>
    private void swingMotion() {
        Extensions.SetRotationZ(EquippedWeapon.transform, 0f);
        Vector3 startRotation = weaponBoneUtility.transform.localEulerAngles;
        Vector3 swingRotation = startRotation;
        swingRotation.z += 170 * (TopDirection == UnitPhysics.Left ? -1 : 1);
        Vector3 toRotation = swingRotation;
        toRotation.z -= 170 * (TopDirection == UnitPhysics.Left ? -1 : 1);
        weaponBoneUtility.transform.DOLocalRotate(swingRotation, 0.03f, RotateMode.Fast).OnComplete(() => {
            Audio.Play("Staff", 0f);
            weaponBoneUtility.transform.DOLocalRotate(toRotation, 0.2f, RotateMode.Fast).SetEase(Ease.OutExpo).OnComplete(() => {
                if (state != null) {
                    state.Attacking = false;
                }
            }).SetId(gameObject);
        }).SetId(gameObject);
    }

    public override float HP {
        get {
            return 1f;
        }
        set {
        }
    }

    public override float Damage {
        get {
            return follow.Damage * follow.skill[Skill.Code.ShadowPartner][Option.Damage];
        }
    }
    
    /// <summary>
    /// Linking data only calls releasePet here, in place of the base handling.
    /// </summary>
    protected override void onLinkData(CharacterData data, bool reset) {
        releasePet();
    }
}
