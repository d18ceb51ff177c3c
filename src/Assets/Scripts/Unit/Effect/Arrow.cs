/// <summary>
/// Pooled projectile with gravity, whose collision check casts a 0.2-unit ray along its velocity
/// against monster and platform layers. A new hit is reported first. A monster hit then keeps
/// flying, detached from its parent, if the owner's piercing skill plus item piercing, times 100,
/// wins MathUtil.Chance. Otherwise stuck keeps only its x velocity, stops movement, and after 0.25
/// s blinks the sprite four times before returning it to the pool.
/// </summary>
public class Arrow : MagicBall {
    public Arrow() {
    }
    public override void AwakePoolItem() {
        base.AwakePoolItem();
        useGravity = true;
    }

    public override void OnReleasePoolItem() {
    }

    protected override void updateCollision() {
        UnityEngine.RaycastHit2D hit = UnityEngine.Physics2D.Raycast(transform.position, velocity.normalized, 0.2f, Layer.MonsterPlatformMasks);
        if (hit.collider != null && !isHit(hit.collider)) {
            OnCollision(hit.collider, hit.point);
            if ((hit.collider.gameObject.layer != Layer.Platform) && Owner != null && MathUtil.Chance((Owner.skill[Skill.Code.Piercing].TotalValue + Owner.item[Option.Piercing]) * 100f)) {
                transform.SetParent(null);
            } else {
                stuck();
            }
        }

    }

    protected void stuck() {
        velocity = new UnityEngine.Vector3(velocity.x, 0f, 0f);
        moving = false;
        DG.Tweening.DOVirtual.DelayedCall(0.25f, () => {
            Extensions.PingPongAlpha(sprite, 4, () => {
                ObjectPool.Release(base.gameObject);
                return;
            }, 0.1f, 0f);
            return;
        }, true);
    }
}
