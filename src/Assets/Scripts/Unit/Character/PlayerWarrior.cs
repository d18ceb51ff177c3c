/*
 * Melee player that cycles through four attack animations. init wires callbacks on Attack1 through
 * Attack4: start readies the sword, events go to the base class, and completion clears Attacking.
 * attack starts a new swing only while no swing is running. onLinkData takes the Sword component
 * from the equipped weapon and puts it under the weapon bone's "Melee" child with a zeroed local
 * transform. It must run before an attack animation starts, because the callbacks call sword.
 */
using UnityEngine;
using Spine;


public class PlayerWarrior : PlayerBase 
{
	public SkeletonUtilityBone trailBoneUtility;
	protected Sword sword;

	public override void init()
	{
		base.init ();

		spineAnimation.state.CallBack.Set("Attack1").
										OnComplete( this.onCompleteAttackAnimation).
										OnStart( this.onStartAttackAnimation ).
				  						OnEvent(this.onEventAnimation);
		
		spineAnimation.state.CallBack.Set("Attack2").
										OnComplete( this.onCompleteAttackAnimation).
										OnStart( this.onStartAttackAnimation ).
				  						OnEvent(this.onEventAnimation);

		spineAnimation.state.CallBack.Set("Attack3").
										OnComplete( this.onCompleteAttackAnimation).
										OnStart( this.onStartAttackAnimation ).
				  						OnEvent(this.onEventAnimation);

		spineAnimation.state.CallBack.Set("Attack4").
										OnComplete( this.onCompleteAttackAnimation).
										OnStart( this.onStartAttackAnimation ).
				  						OnEvent(this.onEventAnimation);


		weaponBoneFollower.valid = true;
		weaponBoneFollower.followBoneRotation = true;
		weaponBoneFollower.followZPosition = true;
	}





	/// <summary>
	/// It is incremented before each play, giving Attack1 through Attack4, and reset to 0 after
	/// Attack4 so the next swing is Attack1.
	/// </summary>
	int attackNumber=0;
	public override void attack(Vector2 direction, bool callOnAttack = true)
	{

		// Aiming is set on every call, even while a swing is already running.
		state.Aiming = true;

		if(!state.Attacking)
		{
			state.Attacking = true;

			spineAnimation.Play("Attack"+(++attackNumber));
			if(attackNumber>=4){
				attackNumber = 0;
			}

			this.lookAtDirection(direction);

			// Each of these flip flags is true exactly when the top direction is right.
			trailBoneUtility.flipX = TopDirection == UnitPhysics.Right ? true : false;
			weaponBoneUtility.flip = weaponBoneUtility.flipX = TopDirection == UnitPhysics.Right ? true : false;
			meleeBoneUtility.flip = meleeBoneUtility.flipX   = TopDirection == UnitPhysics.Right ? true : false;

		}
	}
	


	public override void stopMove(bool callOnMoveStop)
	{
		base.stopMove (callOnMoveStop);

		// Track 1 is cleared only when movement stops during an attack.
		if(state.Attacking)
			spineAnimation.state.ClearTrack(1);
	}

	protected override void onEventAnimation(Spine.AnimationState state , int trackIndex , Spine.Event e)
	{
		base.onEventAnimation (state, trackIndex, e);
	}
	protected void onStartAttackAnimation(Spine.AnimationState state , int trackIndex)
	{
		sword.ready();
	}


	protected override void onHitAnimation()
	{
		sword.hit();
	}

	protected void onCompleteAttackAnimation(Spine.AnimationState state , int trackIndex, int loopCount )
	{
		this.state.Attacking = false;
	}
	
	protected override void onAttackStateEnter()
	{
		if( state.Moving)
		{
			// The body bone gets Override mode with position and rotation off, whether moving or
			// standing.
			bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Override;
			bodyBoneUtility.position = false;
			bodyBoneUtility.rotation = false;
		}
		else
		{
			
			bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Override;
			bodyBoneUtility.position = false;
			bodyBoneUtility.rotation = false;
		}

		weaponBoneUtility.mode = SkeletonUtilityBone.Mode.Follow;
		weaponBoneUtility.position = true;
		weaponBoneUtility.rotation = true;
		weaponBoneUtility.scale = true;
		weaponBoneUtility.flipX = weaponBoneUtility.flip = TopDirection == UnitPhysics.Right;
	


	}

	protected override void onLinkData(CharacterData data, bool reset)
	{
		base.onLinkData (data, reset);


		// The Sword is fetched again only when none is held or the equipped weapon's name differs
		// from the current sword's.
		if( sword == null || EquippedWeapon.name.Equals(sword.name)==false )
		{
			sword = EquippedWeapon.GetComponent<Sword>();
		}
	

		// The Melee child is looked up once and then reused.
		if(meleeSlot==null)
		meleeSlot = weaponBone.FindChild("Melee");
	
		sword.transform.SetParent(meleeSlot);
		sword.transform.localPosition = Vector3.zero;
		sword.transform.localScale = Vector3.one;
		sword.transform.localEulerAngles = Vector3.zero;
	
	}
}
