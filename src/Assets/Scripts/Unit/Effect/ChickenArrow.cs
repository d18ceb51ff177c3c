/*
 * Arrow variant with a flapping wing child that stops at its first new hit and can deal splash
 * damage. AwakePoolItem re-enables the renderer and wing that a previous hit hid. move starts an
 * endless yoyo rotation of the wing between 0 and −30 degrees. On a hit the arrow detaches, stops,
 * sleeps and hides.
 */
using DG.Tweening;
using UnityEngine;

public class ChickenArrow : Arrow {
    public Transform wing;

    public ChickenArrow() {
    }

    public override void AwakePoolItem() {
        base.AwakePoolItem();
        base.GetComponent<Renderer>().enabled = true;
        Extensions.Enable(wing);
        base.reset();
    }

    public override void move() {
        base.move();
        // Killing earlier tweens by the wing's id keeps repeated move calls from stacking
        // rotations.
        DOTween.Kill(wing.gameObject, false);
        Extensions.SetRotationZ(wing, 0f);
        Vector3 rotation = wing.transform.localEulerAngles;
        rotation.z = -30f;
        wing.transform.DORotate(rotation, 0.2f, RotateMode.Fast).SetEase(Ease.InOutCirc).SetLoops(-1, LoopType.Yoyo).SetId(wing.gameObject);
        base.show();
    }

    protected override void updateCollision() {
        // The cast uses the arrow's own circle or box collider shape instead of a ray ahead; with
        // zero distance the circle cast only tests overlap at the current position.
        RaycastHit2D hit = default(RaycastHit2D);
        if (circleCollider2D != null) {
            hit = Physics2D.CircleCast(transform.position, circleCollider2D.radius, -Vector2.right, 0f, Layer.MonsterPlatformMasks);
        } else if (boxCollider2D != null) {
            hit = Extensions.Cast(boxCollider2D, Layer.MonsterPlatformMasks);
        }
        if (hit.collider != null && !isHit(hit.collider)) {
            OnCollision(hit.collider, hit.point);
            transform.SetParent(null);
            velocity = new Vector3(velocity.x, 0f, 0f);
            moving = false;
            Sleep = true;
            GetComponent<Renderer>().enabled = false;
            wing.Disable();
        }
    }

    protected override void onExplosion() {
        // The explosion effect always spawns; damage follows only when the Radius option is above
        // 0.
        Effect explosion = ObjectPool.Clone(explosionEffect, null).GetComponent<Effect>();
        explosion.show(transform.position);
        float splashRadius = EffectInfo.Get(this, Option.Radius, 0f);
        if (splashRadius > 0f) {
            float splashDamage = EffectInfo.Get(this, Option.SplashDamage, 0f);
            Damage damage = default(Damage);
            damage.attacker = Owner;
            damage.element = element;
            // Every monster-layer collider overlapping the splash circle is returned, so one unit
            // can appear several times.
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, splashRadius, Vector2.zero, 0f, Layer.MonsterMasks);
            if (hits != null) {
                for (int j = 0; j < hits.Length; j++) {
                    RaycastHit2D hit = hits[j];
                    Unit unit = UnitExtension.GetUnitComponent(hit.collider);
                    // Only units that addHitList accepts are damaged. The shared damage value is
                    // reset from Owner.Damage before each scaling because CalcSplashDamage
                    // overwrote it for the previous unit. The scaling uses the distance from the
                    // centre, the radius and the SplashDamage option.
                    if (addHitList(unit, 9.999999E+06f)) {
                        damage.value = Owner.Damage;
                        damage.value = UnitExtension.CalcSplashDamage(transform.position, hit.point, damage.value, splashRadius, splashDamage);
                        damage.hitPoint = hit.point;
                        damage.direction = (hit.point - (Vector2)transform.position).normalized;
                        damage.collider = hit.collider;
                        OnHitMonster(unit, damage);
                    }
                }
            }
        }
    }
}
