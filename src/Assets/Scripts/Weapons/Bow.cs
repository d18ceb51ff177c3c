/*
 * Fires one or more pooled arrows from the aim point. Each arrow is placed in a vertical spread,
 * pulled back by a short tween, then released with a velocity along the weapon's direction. Every
 * tween is tagged with this GameObject, so the pause listener registered on wake-up can pause and
 * resume all of them together.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Bow : WeaponBase
{
  private static float TweenTime = 0.1f;
  private static Vector3 RightHandAimPosition = new Vector3(0.025f, -0.025f, 0);
  private static Vector3 RightHandFirePosition = new Vector3(-0.1f, -0.1f, 0);

  public string arrowName = "Arrow";
  public Transform rightHand;
  private Action<Arrow> onCompleteFire;

  public override void AwakePoolItem() {
    base.AwakePoolItem();

    // Pauses and resumes the tweens whose id is this GameObject whenever the map pauses or
    // resumes.
    GameMap.RegisterPauseListener(()=> DOTween.Pause(base.gameObject),
                                ()=> DOTween.Play(base.gameObject));
  }

  public void fire(Action<Arrow> onComplete = null, int arrowCount = 1) {
    fire(arrowName, onComplete, arrowCount);
  }

	public Arrow fire(string arrowName, 
                    Action<Arrow> onComplete, 
                    int arrowCount = 1,
                    Action<Unit, Damage> onHitMonster = null) {
    // The callback is stored in a field and read when each arrow's tween completes, so it is
    // whatever the latest fire call set.
    this.onCompleteFire = onComplete;
    // The AttackSpeed skill shortens the cooldown: an attack speed of 1 with a skill total of 0.25
    // gives 0.8.
    LeftDelay = AttackSpeed/(1+Owner.skill[Skill.Code.AttackSpeed].TotalValue);
    Durability--;

    bool isOdd = arrowCount%2 == 1;
    // Spacing is 1/count, capped at 0.2 for odd counts and 0.25 for even counts. A single arrow
    // gets no offset.
    float spacingY = Mathf.Min(1f/arrowCount, isOdd ? 0.2f : 0.25f);
    if(arrowCount == 1)
      spacingY = 0;

    Arrow arrow = null;
    for(int i = 0; i < arrowCount; i++) {
      arrow = ObjectPool.Obtain(arrowName, AimTransform).GetComponent<Arrow>();
      arrow.Owner = this.Player;
      arrow.Weapon = Player.EquippedWeapon;

      // 조준점
      arrow.transform.SetLocalY( ((i+(isOdd?1:0))/2 + (isOdd?0:1)) * spacingY * (i%2 ==  0?1:-1));
      if(!isOdd) arrow.transform.SetLocalY(arrow.transform.localPosition.y + spacingY/2 * (i%2 ==  0?-1:1));

      aimArrow(arrow);

      arrow.OnHitMonster = onHitMonster;
    }

    // Only the last arrow created is returned.
    return arrow;
  }


  protected virtual void fired() {
    Audio.Play("Arrow");
  }

  private void aimArrow(Arrow arrow) {
    arrow.Sleep = true;
    arrow.transform.SetParent(AimTransform);
    arrow.transform.SetLocalX(0.05f);
    // The arrow's Y scale is flipped to match which way the equipped weapon faces.
    arrow.transform.localScale = new Vector3(1, Player.EquippedWeapon.Direction.x <= 0 ? 1 : -1, 1);
    arrow.transform.DOLocalMoveX(arrow.transform.localPosition.x-0.15f, TweenTime)
              .SetId(base.gameObject);
    rightHand.localPosition = RightHandAimPosition;
    // Once the hand's draw-back finishes, the arrow is launched, the hand snaps forward and back,
    // the sound plays and the stored callback runs.
    rightHand.DOLocalMoveX(rightHand.localPosition.x-0.15f, TweenTime)
              .OnComplete(()=> {
                applyVelocityToArrow(arrow);
                rightHand.DOLocalMove(RightHandFirePosition, 0.05f).OnComplete(()=> rightHand.localPosition = RightHandAimPosition).SetId(gameObject);
                fired();
              if(onCompleteFire != null)
                onCompleteFire(arrow);
    })
              .SetId(base.gameObject);
  }

  private void applyVelocityToArrow(Arrow arrow) {
    arrow.move();
    arrow.Sleep = false;

    // Parenting to the aim and zeroing the local rotation lines the arrow up with the aim before
    // it is detached to fly in world space.
    arrow.transform.SetParent(AimTransform);
    arrow.transform.localEulerAngles = Vector2.zero;
    arrow.velocity = Direction * 15;

    arrow.transform.SetParent(null);

    // A hit handler given to fire is kept; otherwise Bow's own handler deals the player's damage.
    if(arrow.OnHitMonster == null)
      arrow.OnHitMonster = onHitMonster;
  }

  protected override void onHitMonster(Unit unit, Damage damage) {
    damage.attacker = Owner;
    damage.value = Player.Damage;
    unit.takeDamage(damage);
  }
}
