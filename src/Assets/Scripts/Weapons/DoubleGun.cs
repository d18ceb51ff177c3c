/*
 * A gun that alternates between two muzzles on each shot, firing like the base Gun from whichever
 * one is current.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class DoubleGun : Gun
{
  public Transform mainAim, secondAim;
  
  public override WeaponBase.NetworkHit2D fire() {
    // Any aim other than mainAim, including the one found on pool wake-up, switches to mainAim.
    if(aim == mainAim)
      aim = secondAim;
    else
      aim = mainAim;

    RaycastHit2D hit2D = Bullet.Fire(aim, 10, Rebound, Layer.MonsterMasks);
    if(hit2D.collider != null) {
      hitInfo.set(Owner, hit2D, aim.position, Player.Damage);
      onHitMonster(hitInfo);
    }

    LeftDelay = AttackSpeed;
    Durability--;

    Audio.Play(audioName);
    Player.rebound(Rebound);
    ObjectPool.Obtain("EmptyBullet", null).GetComponent<EmptyBullet>()
              .show(base.transform.position);

    return new WeaponBase.NetworkHit2D(hit2D);
  }
}
