/*
 * A long-range gun whose shot passes through several monsters along one raycast. The damage left
 * over shrinks after each hit. It then starts the cooldown, uses one round, shows a bullet trail
 * and sound, and kicks the player back.
 */
using MasterAudio = DarkTonic.MasterAudio.MasterAudio;
using UnityEngine;
using System;

public class AWP : Gun
{
  private const int BallCount = 5;
  const float Range = 20;
  const float SafeRange = 10;

  public override WeaponBase.NetworkHit2D fire() {
    Vector3 movement = aim.TransformPoint(aimNextPosition);
    Vector3 directionV3 = movement - aim.position;
    Vector3 direction = directionV3/directionV3.magnitude;
    // Rebound adds random vertical spread to the shot direction.
    direction.y += MathUtil.random(-0.1f, 0.1f) * Rebound;
    float damage = Player.Damage;


    RaycastHit2D[] hits = Physics2D.RaycastAll(aim.position, direction, Range, Layer.MonsterMasks);

    if(hits != null && 0 < hits.Length) {
      for(int i = 0; i < hits.Length; i++) {
        if(hits[i].collider != null) {
          direction = hits[i].point;
          hitInfo.set(Owner, hits[i], aim.position, damage);
          float useDamage = onHitMonster(hitInfo);
          // A monster that dies halves the damage carried on. A survivor subtracts what it
          // absorbed. For example, 100 damage that kills its first target goes on as 50; if the
          // next target survives taking 50, the damage reaches 0 and the loop stops.
          if(hitInfo.unit.HP <= 0)
            damage /= 2;
          else
            damage -= useDamage;
          if(damage <= 0) break;
        }
      }
    }
    else {
      // On a miss, direction is reused as the trail's end point at full range.
      direction = aim.position + direction.normalized * Range;
    }

    LeftDelay = AttackSpeed;
    Durability--;

    // After hits, direction holds the last processed hit point, so the trail is drawn to there.
    Effect effect = ObjectPool.Obtain("BulletShadow", null).GetComponent<BulletShadow>().setParams(aim.position, direction);
    effect.transform.position = aim.position;
    effect.show();

    MasterAudio.PlaySound(base.gameObject.name);

    ((PlayerBase) Owner).rebound(Rebound);

    // Only the first hit is reported for network sync.
    return new WeaponBase.NetworkHit2D(hits);
  }
}
