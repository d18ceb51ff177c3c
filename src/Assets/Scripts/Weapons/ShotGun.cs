/*
 * A shotgun that fires five pellets, each carrying a fifth of the player's damage. Damage falls
 * off linearly past 2 units and reaches zero at 4. The cooldown, one round of durability, sound,
 * recoil and a muzzle effect apply once per shot, not per pellet.
 */
using DarkTonic.MasterAudio;
using MasterAudio = DarkTonic.MasterAudio.MasterAudio;
using UnityEngine;
using System;

public class ShotGun : Gun
{
  private const int BallCount = 5;
  const float Range = 4;
  const float SafeRange = 2;

  public override WeaponBase.NetworkHit2D fire() {
    Vector3 movement = aim.TransformPoint(aimNextPosition);
    Vector3 directionV3 = movement - aim.position;
    Vector3 directionNormal = directionV3/directionV3.magnitude;
    directionNormal.y += MathUtil.random(-0.1f, 0.1f) * Rebound;
    float rebound = 2.5f * Rebound;

    for(int i = 0; i < BallCount; i++) {
      RaycastHit2D hit2D = Bullet.Fire(aim, 
                                       4, 
                                       i + (i * rebound / (BallCount+1)),
                                       Layer.MonsterMasks, 
                                       false);
      if(hit2D.collider != null) {
        hitInfo.set(Owner, hit2D, aim.position, Player.Damage);
        hitInfo.damage.value /= BallCount;

        if(SafeRange < hitInfo.distance) {
          // For example, 50 player damage gives 10 per pellet, and a pellet hitting at distance 3
          // loses half of that, leaving 5.
          hitInfo.damage.value -= hitInfo.damage.value * ((hitInfo.distance - SafeRange) / SafeRange);
        }

        onHitMonster(hitInfo);
      }

      ObjectPool.Obtain("EmptyBullet", null).GetComponent<EmptyBullet>().show(base.transform.position);
    }

    LeftDelay = AttackSpeed;
    Durability--;

    Audio.Play(audioName);
    Audio.Play("ShotGunReady", 0.25f);

    ((PlayerBase) Owner).rebound(Rebound);
    ObjectPool.Obtain("ShotGunEffect", AimTransform).transform.SetParent(null);

    // No hit data is returned for network sync.
    return new WeaponBase.NetworkHit2D();
  }
}
