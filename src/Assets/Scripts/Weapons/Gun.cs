/*
 * The basic gun, and the base class for the other guns. A shot raycasts from the aim, applies
 * damage to the first monster hit, starts the cooldown, uses one round of durability, and plays
 * sound, recoil and a shell effect. Subclasses override fire and reuse onHitMonster and Rebound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Gun : WeaponBase
{
  public virtual WeaponBase.NetworkHit2D fire() {
    RaycastHit2D hit2D = Bullet.Fire(aim, 10, Rebound, Layer.MonsterMasks);
    if(hit2D.collider != null) {
      hitInfo.set(Owner, hit2D, aim.position, Player.Damage);
      onHitMonster(hitInfo);
    }

    LeftDelay = AttackSpeed;
    Durability--;

    Audio.Play(audioName);
    Player.rebound(Rebound);
    ObjectPool.Obtain("EmptyBullet", null).GetComponent<EmptyBullet>().show(base.transform.position);

    return new WeaponBase.NetworkHit2D(hit2D);
  }

  /// <summary>
  /// Returns the value from takeDamage; AWP subtracts it from the damage it carries forward.
  /// </summary>
  protected virtual float onHitMonster(MonsterHit hit) {
    return hit.unit.takeDamage(hit.damage);
  }

  public float Rebound {
    get {
      // The Aim skill divides the level's Rebound option: 0.3 with an Aim total of 0.5 gives 0.2.
      float rebound = ItemExtension.GetData(this.code)[data.Level, Option.Rebound];
      return rebound / (1 + Owner.skill[Skill.Code.Aim].TotalValue);
    }
  }

  /// <summary>
  /// Durability doubles as the remaining ammo, since each shot decrements it.
  /// </summary>
  public int LeftBullet {
    get {
      return Durability;
    }
  }

  public override bool IsDirectAttack {
    get {
      return true;
    }
  }
}
