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
    this.onCompleteFire = onComplete;
    LeftDelay = AttackSpeed/(1+Owner.skill[Skill.Code.AttackSpeed].TotalValue);
    Durability--;

    bool isFit = arrowCount%2 == 1;
    float posYPic = Mathf.Min(1f/arrowCount, isFit ? 0.2f : 0.25f);
    if(arrowCount == 1)
      posYPic = 0;

    Arrow arNext = null;
    for(int i = 0; i < arrowCount; i++) {
      arNext = ObjectPool.Obtain(arrowName, AimTransform).GetComponent<Arrow>();
      arNext.Owner = this.Player;
      arNext.Weapon = Player.EquippedWeapon;

      // 조준점
      arNext.transform.SetLocalY( ((i+(isFit?1:0))/2 + (isFit?0:1)) * posYPic * (i%2 ==  0?1:-1));
      if(!isFit) arNext.transform.SetLocalY(arNext.transform.localPosition.y + posYPic/2 * (i%2 ==  0?-1:1));

      aimArrow(arNext);

      arNext.OnHitMonster = onHitMonster;
    }

    return arNext;
  }


  protected virtual void fired() {
    Audio.Play("Arrow");
  }

  private void aimArrow(Arrow arrow) {
    arrow.Sleep = true;
    arrow.transform.SetParent(AimTransform);
    arrow.transform.SetLocalX(0.05f);
    arrow.transform.localScale = new Vector3(1, Player.EquippedWeapon.Direction.x <= 0 ? 1 : -1, 1);
    arrow.transform.DOLocalMoveX(arrow.transform.localPosition.x-0.15f, TweenTime)
              .SetId(base.gameObject);
    rightHand.localPosition = RightHandAimPosition;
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

    arrow.transform.SetParent(AimTransform);
    arrow.transform.localEulerAngles = Vector2.zero;
    arrow.velocity = (Vector3) Direction * 15;

    arrow.transform.SetParent(null);

    if(arrow.OnHitMonster == null)
      arrow.OnHitMonster = onHitMonster;
  }

  protected override void onHitMonster(Unit unit, Damage damage) {
    damage.attacker = Owner;
    damage.value = Player.Damage;
    unit.takeDamage(damage);
  }
}
