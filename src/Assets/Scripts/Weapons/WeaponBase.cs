/*
 * The base weapon class. It adds aiming, a tween-driven cooldown, durability stored on the
 * inventory slot, option-backed stats, and a slow effect on hit. NetworkHit2D packs a hit as a
 * monster ID plus a hit point local to that monster. MonsterHit carries the hit and damage data
 * that guns fill in and pass to units.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class WeaponBase : ItemBase
{
  protected MonsterHit hitInfo;
  protected Transform aim;
  protected static Vector3 aimNextPosition =  new Vector3(0.1f, 0, 0);
  private Tween tweenLeftDelay;

  protected string audioName = string.Empty;

  #region struct NetworkHit2D
  public struct NetworkHit2D
  {
    public int monsterID;
    public Vector2 rayCastLocalPosition;

    /// <summary>
    /// The monster ID is filled only in multiplayer and is 0 otherwise.
    /// </summary>
    public NetworkHit2D(RaycastHit2D hit2D) {
      if(hit2D.collider == null) {
        monsterID = 0;
        rayCastLocalPosition = Vector2.zero;
      }
      else {
        if(GameMap.mode == GameMode.Multiplay)
          monsterID = (UnitExtension.GetUnitComponent(hit2D.collider) as Monster).view.Packet.ID;
        else
          monsterID = 0;

        // The hit point is stored in the hit object's local space.
        rayCastLocalPosition = hit2D.transform.InverseTransformPoint(hit2D.point);
      }
    }
    /// <summary>
    /// Only the first hit of the array is encoded.
    /// </summary>
    public NetworkHit2D(RaycastHit2D[] hits2D) {
      if(hits2D == null || hits2D.Length == 0) {
        monsterID = 0;
        rayCastLocalPosition = Vector2.zero;
      }
      else {
        if(GameMap.mode == GameMode.Multiplay)
          monsterID = (UnitExtension.GetUnitComponent(hits2D[0].collider) as Monster).view.Packet.ID;
        else
          monsterID = 0;


        rayCastLocalPosition = hits2D[0].transform.InverseTransformPoint(hits2D[0].point);
      }
    }
  }
  #endregion

  protected override void Awake() {
    base.Awake();

    if(string.IsNullOrEmpty(audioName))
      audioName = base.gameObject.name.Replace("(Clone)", string.Empty).Split(new char[] { '_' })[0];
  }

  public override void AwakePoolItem() {
    base.AwakePoolItem();

    aim = transform.FindInChildren("Aim");
  }

  public Vector3 Aim {
    get {
      if(aim != null)
        return aim.position;
      // Falls back to the weapon's own position when no Aim child was found.
      return transform.position;
    }
  }

  public Transform AimTransform{
    get {
      return aim;
    }
  }

  /// <summary>
  /// Gives the world-space unit vector along the aim's local +X axis.
  /// </summary>
  public Vector2 Direction {
    get {
      Vector3 movement = aim.TransformPoint(aimNextPosition
                                                         );
      Vector3 directionV3 = movement - aim.position;
      return (directionV3/directionV3.magnitude).normalized;
    }
  }

  protected virtual void onHitMonster(Unit unit, Damage damage) {
    if(HasOption(Option.Slow)) {
      float slowDuration = getValue(Option.SlowDuration);
      if(slowDuration == 0)
        slowDuration = 2f;
      // With no SlowDuration option, or a value of 0, the slow lasts 2 seconds.
      unit.buff.add(Buff.Slow, slowDuration)
                          .setOption(Option.Slow, getValue(Option.Slow));
    }
  }

  public float LeftDelay {
    get {
      return _leftDelay;
    }
    // Setting the cooldown kills any running countdown and tweens the value to 0 over that many
    // seconds, so a delay set to 0.5 reads 0.25 after a quarter second.
    set {
      if(tweenLeftDelay != null)
        tweenLeftDelay.Kill(false);
      _leftDelay = value;
      tweenLeftDelay = DOTween.To((float time)=> {
        _leftDelay = time;
      }, value, 0, value);
    }
  }

  float _leftDelay;

  public float DPS {
    get {
      return this.Damage / (1+AttackSpeed);
    }
  }

  public float AttackSpeed {
    get {
      return options[Option.AttackSpeed];
    }
  }

  public float Damage {
    get {
      return options[Option.Damage];
    }
  }

  /// <summary>
  /// Stored on the linked ItemSlot, so it stays with the inventory item rather than this component.
  /// </summary>
  public int Durability {
    get {
      return data.Durability;
    }
    set {
      data.Durability = value;
    }
  }

  public int MaxDurability {
    get {
      return (int) options[Option.Bullets];
    }
  }

  public virtual float getValue(Option option, float defaultValue = 0) {
    if(!HasOption(option))
      return defaultValue;
    return options[option];  
  }

  /// <summary>
  /// Both None and Hand codes count as bare hands.
  /// </summary>
  public bool IsHand {
    get {
      return data.Code == (int)Item.Code.None || data.Code == (int)Item.Code.Hand;
    }
  }

  public virtual bool IsDirectAttack {
    get {
      return false;
    }
  }
}

#region struct MonsterHit

public struct MonsterHit
{
  public Unit unit;
  public Vector3 point;
  public float distance;
  public Collider2D collider;
  public Damage damage;

  public void clear() {
    unit = null;
    point = Vector3.zero;
    collider = null;
    distance = 0;
    damage.value = 0;
    damage.isCritical = false;
    damage.element = Element.None;
    damage.hitPoint = Vector2.zero;
    damage.collider = null;
    damage.direction = Vector2.zero;
  }

  /// <summary>
  /// Clears first so no earlier hit's data survives, then fills from the raycast with the direction
  /// running from the ray origin to the hit.
  /// </summary>
  public void set(Unit attacker, RaycastHit2D hit2D, Vector2 rayPosition, float damage = 0) {
    clear();
    unit = UnitExtension.GetUnitComponent(hit2D.collider);
    collider = hit2D.collider;
    distance = Vector2.Distance(rayPosition, hit2D.point);
    this.damage.value = damage;
    this.damage.attacker = attacker;
    this.damage.hitPoint = hit2D.point;
    this.damage.collider = hit2D.collider;
    point = hit2D.point;
    this.damage.networkDamage = false;
    if(GameMap.mode == GameMode.Multiplay && attacker is PlayerBase) {
      PlayerBase playerAttacker = (PlayerBase) attacker;
      // In multiplayer, damage from any player other than the local one is flagged as network
      // damage.
      this.damage.networkDamage = !(GameMapNetwork.GetPlayerID(playerAttacker) == GameMapNetwork.GetPlayerID(GameMap.Player));
    }

    this.damage.direction = (hit2D.point - rayPosition).normalized;
  }
}
#endregion
