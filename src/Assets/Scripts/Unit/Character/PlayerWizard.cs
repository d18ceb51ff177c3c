/*
 * Staff-wielding player. An attack spends MP reduced by ManaMastery, sets Attacking, plays one of
 * two tweened motions chosen with 50% chance, and fires the staff on a delay. The motion tweens
 * are tagged with the weapon's GameObject, so attack refuses while one is running. Their
 * completion clears Attacking. onLinkData must set staff before attack is called.
 */
using UnityEngine;
using Spine;
using DG.Tweening;

public class PlayerWizard : PlayerBase 
{


	private static float AttackReadyTweenTime = 0.075f;
	private static float AttackTweenTime = 0.22f;
	private static Vector3 ZapFromPosition = new Vector3(0,-0.3f , 0f);
	private static Vector3 ZapToPosition = new Vector3(0.335f, -0.241f, 0f);


	Staff staff;
	

	public override void attack(Vector2 direction, bool callOnAttack)
	{
		state.Aiming = true;

		// Three gates must all pass: the staff's delay has run out, no attack is in progress, and
		// no tween on the weapon is running.
		if(staff.LeftDelay <=0 && state.Attacking==false && DOTween.IsTweening(EquippedWeapon.gameObject)==false)
		{
			// Example: RequireMP 10 with a ManaMastery total of 0.25 costs 10 / 1.25 = 8, and the
			// cost never drops below 1.
			float amount = Mathf.Max(1, EquippedWeapon.getValue(Option.RequireMP) / ( 1+ skill[Skill.Code.ManaMastery].TotalValue) );

			if( amount <= MP ) 
			{
				MP -= amount;

				

				lookAtDirection(direction);
				if(callOnAttack)
				{
					onAttackEvent(direction);
				}
				if(state!=null)
				{
					state.Attacking = true;
					onAttackStateEnter();
				}

				staff.readyFire();

				attackAnimation();
			
				// The delay is 0.22/2 + 0.075 = 0.185 s, which is the ready phase plus half the
				// strike. The call is tagged with the player's GameObject, so the weapon tween
				// check above does not see it.
				DOVirtual.DelayedCall(AttackTweenTime / 2f + AttackReadyTweenTime, staff.fire, true).SetId(gameObject);

			}
			else if( UIHudToast.IsShowing==false)
			{
				UI.HudToast(T.Message.NotEnoughMP);
			}
		}
	}

	void attackAnimation()
	{
		if(MathUtil.Chance(50f))
		{
			zapMotion();
		}
		else
		{
			swingMotion();
		}
	}


	// 간지 모션 #2
	void swingMotion()
	{
		Vector3 defaultLocalEulerAngle = weaponBoneUtility.transform.localEulerAngles;
		
		
		Vector3 ReadyRotation = defaultLocalEulerAngle;
		// The ready phase turns 30° one way and the strike turns 90° the other way from the start,
		// with both signs flipped when facing left.
		ReadyRotation.z += 30 * (TopDirection == UnitPhysics.Left ? -1 : 1);
		
		Vector3 attackedRotation = defaultLocalEulerAngle;
		attackedRotation.z -= 90 * (TopDirection == UnitPhysics.Left ? -1 : 1);
		

		weaponBoneUtility.transform.DOLocalRotate(ReadyRotation, AttackReadyTweenTime).OnComplete(()=>{
			Audio.Play("Staff");
			weaponBoneUtility.transform.DOLocalRotate(attackedRotation, AttackTweenTime).SetEase(Ease.OutExpo).OnComplete(delegate(){
				if(state!=null)
					state.Attacking = false; 
			}).SetId(EquippedWeapon.gameObject);
			
		}).SetId(EquippedWeapon.gameObject);
	}

	// 간지 모션 #1
	void zapMotion()
	{
	
		// The zap starts halfway to ZapToPosition, rotated 100°. It pulls back to ZapFromPosition,
		// then thrusts out to ZapToPosition.
		EquippedWeapon.transform.localPosition = ZapToPosition / 2f;
		EquippedWeapon.transform.SetRotationZ(100);

		EquippedWeapon.transform.DOLocalMove(ZapFromPosition, AttackReadyTweenTime, false).OnComplete(()=>{
			Audio.Play("Staff");
			EquippedWeapon.transform.DOLocalMove(ZapToPosition, AttackTweenTime, false).SetEase(Ease.OutExpo).OnComplete(()=>{
				if(state!=null)
					state.Attacking = false; 
				// The weapon is reset to zero rotation and position, and spineAnimation.LateUpdate
				// is called right away.
				EquippedWeapon.transform.SetRotationZ(0);
				EquippedWeapon.transform.localPosition = Vector3.zero;
				spineAnimation.LateUpdate();
			}).SetId(EquippedWeapon.gameObject);
		}).SetId(EquippedWeapon.gameObject);
	}

	protected override void crookBody()
	{

		// The body bends only while moving horizontally: the body angle goes to 105, and the
		// weapon aims downward along the top direction.
		if( rigidbody2D.velocity.x != 0)
		{
			bodyBoneUtility.FlipX(Direction == UnitPhysics.Right);

			BodyAngle = 105;
			
			this.lookAtDirectionWeapon(new Vector3(this.TopDirection.x,-0.9f,0f));
		}
	}

	protected override void onLinkData(CharacterData data, bool reset)
	{
		base.onLinkData (data, reset);
		staff = EquippedWeapon.GetComponent<Staff>();
	}


	public PlayerWizard()
	{

	}




}
