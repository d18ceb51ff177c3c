/*
 * Runs a pooled 2D unit built on a Spine skeleton and a Rigidbody2D, covering movement, jumping,
 * knock-back, damage, death, its HP gauge and its shadow. AwakePoolItem runs each time the object
 * leaves the pool: it wires the Spine callbacks, calls init and then reset, restarts the cool-down
 * coroutine, registers the pause listeners and creates the gauge and shadow. OnReleasePoolItem
 * releases the gauge, resets the ragdoll and clears buffs. Damage goes through takeDamage into the
 * HP setter. At zero HP, die disables the colliders, plays a head-shot or normal death and reports
 * the unit to GameMap; onDead then fades it and returns it to the pool. A Spine event reaches any
 * method on this GameObject whose name equals the event's name.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;

[RequireComponent(typeof(Rigidbody2D))]
public partial class Unit : UnitPhysics , IUnit , IUnitAttackable , IPoolItem , ISpineMove , ISpineDie
{
	/// <summary>
	/// OnAttack, OnAim and OnAttackNetwork are cleared in AwakePoolItem, and OnMoveStart and
	/// OnMoveStop in init, so subscribers from the previous pooled use are dropped.
	/// </summary>
	public event Action<Vector3> OnAttack;
	public event Action<Vector3> OnAim;
	public event Action OnMoveStart;
	public event Action OnMoveStop;
	public event Action<Vector2, int, Vector2> OnAttackNetwork;
	
	#region [ initialize / release ]
	public void AwakePoolItem( )
	{
		clearEvent( );
		OnAttack = null;
		OnAim = null;
		OnAttackNetwork = null;
		
		// The skeleton is looked for on the root first and then on the children. Later lines use
		// spineAnimation without a null check, so one of the two must exist.
		spineAnimation = gameObject.GetComponent<SkeletonAnimation>();
		if(spineAnimation == null) 
		{
			spineAnimation = this.GetComponentInChildren<SkeletonAnimation>();
		}
		
		// An already assigned bone is kept; the child named "Body" is searched only while the
		// field is still null.
		if(bodyBone == null)
		{
			bodyBone = transform.FindInChildren( "Body" );
		}
		
		// The flag makes the ragdoll lookup happen once per instance, even when it finds nothing
		// and ragdoll2D stays null.
		if( !triedGetComponentRagDoll2D )
		{
			triedGetComponentRagDoll2D = true;
			ragdoll2D = gameObject.GetComponent<SkeletonRagdoll2DEX>();
		}
		
		state = GetComponent<UnitState>();
		
		// Returns the skeleton to its setup pose and recomputes the world transforms, so a reused
		// unit does not start in its last pose, such as the end of a death animation.
		spineAnimation.Skeleton.SetToSetupPose();
        spineAnimation.Skeleton.UpdateCache();
        spineAnimation.Skeleton.UpdateWorldTransform();
        spineAnimation.Skeleton.Update(0);
		
		// Removing the handler before adding it keeps exactly one subscription, although this
		// method runs on every reuse.
		spineAnimation.state.Event -= onSpineEvent;
		spineAnimation.state.Event += onSpineEvent;
		// The Die and HeadShot animations both route completion to OnCompleteDieAnimation, which
		// starts the final fade.
		spineAnimation.state.CallBack.Set( "Die" ).OnComplete( OnCompleteDieAnimation ).OnStart( OnStartDieAnimation );
		spineAnimation.state.CallBack.Set( "HeadShot" ).OnComplete( OnCompleteDieAnimation ).OnStart( OnStartDieAnimation );
		// Kills, without completing them, any tweens whose id is this gameObject. The knock-back
		// and die tweens are given that id, so leftovers from a previous use stop and their
		// completion callbacks do not run.
		DOTween.Kill( gameObject , false );
		onResetSpineAnimation( null );

		// init runs first to clear the dying flag and place the unit on the ground; reset then
		// binds the state callbacks and enables the colliders.
		init( );
		reset( );
		
		
		// Stopping by name before starting keeps a single cool-down loop alive across reuses.
		StopCoroutine( "coCoolDownUpdate" );
		StartCoroutine( "coCoolDownUpdate" );
		
		
		GameMap.RegisterPauseListener( onPause , onResume );
		
		createHPBar( );
		createShadow( );
		
		if( GameMap.Current != null )
		{
			transform.SetWorldY( GameMap.Current.getGround(transform.position.x) );
		}
		
		
		buff.owner = this;
		Alpha = 1f;
		// The backing fields are written directly, so spineAnimation.timeScale is not changed
		// here, unlike through the properties.
		_isWaitGroundAnimation = _isWaitFallingAnimation = false;
	}
	
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if( GameMap.Pause || GameMap.Current == null )
		{
			return;
		}
		
		// Once vertical velocity is zero or falling, which happens at the top of a jump, the
		// falling wait ends and its setter resumes Spine playback.
		if( rigidbody2D.velocity.y <= 0 && WaitFallingAnimation )
		{
			WaitFallingAnimation = false;
		}
	}
	
	/// <summary>
	/// Rebinds onSpineEvent after the skeleton renderer resets, using the same remove-then-add
	/// pattern so the handler is not doubled.
	/// </summary>
	private void onResetSpineAnimation( SkeletonRenderer skeletonRenderer )
	{
		spineAnimation.state.Event -= onSpineEvent;
		spineAnimation.state.Event += onSpineEvent;
	}
	/// <summary>
	/// Restores full opacity and enabled colliders. When a UnitState exists, it binds that state's
	/// enter, update and exit callbacks to the virtual hooks below, so subclasses react by
	/// overriding them.
	/// </summary>
	public virtual void reset( )
	{
		spineAnimation.Skeleton.A = 1f;
		
		CollidersEnabled = true;
		
		if( state != null )
		{
			state.OnMoveEnter = onMoveStateEnter;			state.OnMoveUpdate = onMoveStateUpdate;			state.OnMoveExit = onMoveStateExit;
			state.OnJumpEnter = onJumpStateEnter;			state.OnJumpUpdate = onJumpStateUpdate;			state.OnJumpExit = onJumpStateExit;
			state.OnAttackEnter = onAttackStateEnter;		state.OnAttackUpdate = onAttackStateUpdate;		state.OnAttackExit = onAttackStateExit;
			state.OnAimEnter = onAimStateEnter;				state.OnAimUpdate = onAimStateUpdate;			state.OnAimExit = onAimStateExit;
			state.OnIdleEnter = onIdleStateEnter;			state.OnIdleUpdate = onIdleStateUpdate;			state.OnIdleExit = onIdleStateExit;
		}
		
		CollidersEnabled = true;
	}
	
	/// <summary>
	/// Saves the velocity before zeroing it; onResume restores that saved value, so it expects
	/// onPause to have run first.
	/// </summary>
	public virtual void onPause( )
	{
		spineAnimation.state.TimeScale = 0f;
		_pauseVelocity = rigidbody2D.velocity;
		rigidbody2D.velocity = Vector2.zero;
		
		DOTween.Pause( this.gameObject );
	}
	public virtual void onResume( )
	{
		spineAnimation.state.TimeScale = 1f;
		rigidbody2D.velocity = _pauseVelocity;
		
		DOTween.Play( this.gameObject );
	}
	
	
	/// <summary>
	/// While the map is paused the loop only yields, so no cool-down elapses. After unpausing it
	/// waits one more frame, then subtracts that frame's deltaTime.
	/// </summary>
	protected virtual IEnumerator coCoolDownUpdate()
	{
		while(true)
		{
			while( GameMap.Pause ){ yield return null; }
			yield return null;
			skill.reduceCoolDown( Time.deltaTime );
		}
	}
	public virtual  void init()
	{
		UseGravity = true;
		
		_isDying = false;

		OnMoveStart = null;
		OnMoveStop = null;

		if( GameMap.Current != null )
		{
			transform.position = new Vector3( transform.position.x , GameMap.Current.getGround(transform.position.x) , transform.position.z );
		}
	}
	#endregion
	
	#region [ action ]
	public virtual void attack( Vector2 direction , bool callOnAttack = true )
	{
	}
	
	/// <summary>
	/// Worked example: for dir (2, 1) the y part is 1 / 2 / 5 = 0.1, negated to -0.1 because the
	/// unit faces right, with bone angle 90. For dir (-1, 5) it is 5 / 1 / 5 = 1, clamped to 0.4
	/// and kept positive, with angle -90. A dir.x of 0 counts as facing right.
	/// </summary>
	public virtual void lookAtDirection( Vector3 dir )
	{
		bool isLeft = dir.x < 0;
		
		Vector3 direction = new Vector3( ( dir.x < 0 ? -1 : 1 ) , 0 , 0 );
		direction.y = Mathf.Clamp( dir.y / Mathf.Abs( dir.x ) / 5  , -0.7f , 0.4f );
		direction.y *= isLeft ? 1 :-1;
		bodyBone.LookAtDirection2D( direction , isLeft ? -90f : 90f );
		
		
		if( OnAim != null )
		{
			OnAim( dir );
		}
	}
	
	public virtual void stopAiming( )
	{
		if( state != null )
		{
			state.Aiming = false;
		}
	}
	
	
	public void move( Vector3 direction )
	{
		// The speed comes only from SpeedAbility and the sign of direction.x; a zero x moves the
		// unit right.
		move( SpeedAbility * (direction.x < 0 ? -1 : 1) );
	}
	/// <summary>
	/// Does nothing while paused or knocked back. moveStart is true when starting from rest or
	/// reversing; for example, velocity.x 2 with speed -3 counts as a start. A speed of 0 leaves
	/// the velocity alone but still marks the state as moving.
	/// </summary>
	public virtual void move( float speed  , bool callOnMoveStart = true )
	{
		if( GameMap.Pause )
		{
			return;
		}
		if( state.KnockBacking )
		{
			return;
		}
		
   		bool moveStart = false;
		if( speed != 0f )
		{
			moveStart = rigidbody2D.velocity.x == 0f || ( 0f < rigidbody2D.velocity.x && speed < 0f ) || ( rigidbody2D.velocity.x < 0f && 0f < speed );
			
			rigidbody2D.velocity = new Vector2( speed , rigidbody2D.velocity.y );
		}
		if( state != null )
		{
			state.Moving = true;
		}
		
		if( moveStart && callOnMoveStart && OnMoveStart != null )
		{
			OnMoveStart( );
		}
	}
	public virtual void stopMove( bool callOnMoveStop = true )
	{
		// OnMoveStop fires only if the unit actually had horizontal velocity before this call.
		bool movedStop = rigidbody2D.velocity.x != 0;
		
		rigidbody2D.velocity = new Vector2( 0f , rigidbody2D.velocity.y );
		
		if( IsGround && HP > 0 )
		{
			if( !state.Attacking )
			{
				// When the unit is not attacking, Idle is queued on the grounded, living unit only
				// if track 1 is playing Move or Jump, or the unit is neither aiming nor jumping.
				// When it is attacking, Idle is queued with a 0 delay.
				TrackEntry entry = spineAnimation.state.GetCurrent( 1 );
				if( entry != null )
				{
					if( entry.Animation.Name.Equals( "Move" ) 
						|| entry.Animation.Name.Equals( "Jump" ) 
						|| (!state.Attacking && !state.Aiming && !state.Jumping ) )
					{
						if( spineAnimation.Skeleton.Data.FindAnimation("Idle") != null )
						{
							spineAnimation.AddAnimation( "Idle" , true );
						}
					}
				}
			}
			else if( spineAnimation.Skeleton.Data.FindAnimation("Idle") != null )
			{
 				spineAnimation.AddAnimation( "Idle" , true , 0f );
			}
		}
		if( state != null )
		{
			state.Moving = false;
		}
		
		if( movedStop && callOnMoveStop && OnMoveStop != null )
		{
			OnMoveStop( );
		}
	}
	
	
	public override bool jump( float value , bool callOnJump = true )
	{
		// The base class decides whether the jump happens; the looping Jump animation plays only
		// if the jump succeeded and the skeleton defines that animation.
		bool result = base.jump( value , callOnJump );
		if( result && spineAnimation.Skeleton.Data.FindAnimation("Jump") != null )
		{
			spineAnimation.AddAnimation( "Jump" , true , 0f ,true );
		}
		return result;
	}
	
	
	/// <summary>
	/// Returns the HP actually removed. A critical hit doubles the value, for example 10 to 20.
	/// Undead sets it to 0, which removes nothing. Any other hit of 0 or less becomes 1. The result
	/// is capped at the remaining HP: with HP 5 a hit of 20 removes 5 and calls die. A unit already
	/// at 0 gets a cap of 0, so die is not called again. The damage object itself is modified and
	/// stored as LastTakeDamage for onDie.
	/// </summary>
	public virtual float takeDamage( Damage damage )
	{
		damage.isCritical = damage.attacker.diceCritical();
		if( damage.isCritical )
		{
			damage.value *= 2;
		}
		
		bool undead = buff.has(Buff.Undead);
		if( undead )
		{
			damage.value = 0;
		}
		LastTakeDamage = damage;
		
		float hp = damage.value;
		if( hp <= 0 && !undead )
		{
			hp = 1f;
		}
		if( HP < hp )
		{
 			hp = HP;
		}
		
		HP -= hp;
		if( HP <= 0 && 0 < hp )
		{
			die();
		}
		
		if( 0 < hp )
		{
			UIHudText text = UIHudText.Show( (int)hp , (Vector2)transform.position + hudPosition  , transform.position.y + hudPosition.y + 0.5f , 0.5f , true ).setColor(249,83,83);
			if( damage.isCritical )
			{
				text.addScaleTween( 1.5f ).setColor(223,0,0);
			}
		}
		
		return hp;
	}
	
	/// <summary>
	/// Replaces any running knock-back. The tween drives velocity.x from meter down to 0 over
	/// |meter| / 2 seconds; for example, meter 2 lasts 1 second. While it runs, move returns early.
	/// The unit faces away from the push: a negative meter faces Right. A zero meter starts no new
	/// tween.
	/// </summary>
	public virtual void knockBack( float meter )
	{
		if( tweenKnockBack != null && tweenKnockBack.IsPlaying() )
		{
			tweenKnockBack.Kill(false);
		}
		if( meter != 0f )
		{
			float totalMovedLength = 0f;
			state.KnockBacking = true;
 			
			tweenKnockBack = DOTween.To( (float value) => 
			{
				totalMovedLength += value;
				
				Vector2 velo = rigidbody2D.velocity;
				velo.x = value;
	 			rigidbody2D.velocity = velo;
				
				Direction = meter < 0 ? UnitPhysics.Right : UnitPhysics.Left;
			} , meter , 0f , Mathf.Abs(meter) / 2f ).OnComplete(()=>
			{
				state.KnockBacking = false;
				onCompleteKnockBack( );
			}).SetId( this.gameObject );
		}
	}
	/// <summary>
	/// Killing without completing skips onCompleteKnockBack, so the flag is cleared here by hand.
	/// </summary>
	public virtual void cancelKnockBack( )
	{
		if( tweenKnockBack != null && tweenKnockBack.IsPlaying() )
		{
			tweenKnockBack.Kill(false);
		}
		
		state.KnockBacking = false;
	}
	protected virtual void onCompleteKnockBack( )
	{
	}
	
	
	
	/// <summary>
	/// Colliders are turned off before the death animation so the dying unit takes no further hits.
	/// GameMap is told last, after the buffs are gone.
	/// </summary>
	public void die( )
	{
		_isDying = true;
		
		CollidersEnabled = false;
		
		onDie();
		
		buff.removeAll( );
		
		GameMap.OnDeadUnit(this);
	}
	
	
	public virtual void release()
	{
		OnReleasePoolItem();
	}
	/// <summary>
	/// Unsubscribing from OnReset and resetting the ragdoll leave the instance ready for the next
	/// AwakePoolItem.
	/// </summary>
	public virtual void OnReleasePoolItem( )
	{
		releaseHPBar();
		
		spineAnimation.OnReset -= onResetSpineAnimation;
		if( ragdoll2D != null )
		{
			ragdoll2D.reset( );
		}
		buff.removeAll();
	}
	
	public GameObject GameObject
	{
		get
		{
			return gameObject ;
		}
	}
	public Transform Transform
	{
		get
		{
			return transform ;
		}
	}
	public bool IsMoving
	{
		// Reads the rigidbody's horizontal velocity, not state.Moving, so a knock-back also counts
		// as moving.
		get{ return rigidbody2D.velocity.x != 0;}
	}
	
	#endregion
	
	#region [ value ]
	/// <summary>
	/// On landing, a living unit that is still moving horizontally switches back to the looping
	/// Move animation.
	/// </summary>
	protected override void OnGround ()
	{
		if( state.Moving && 0 < HP )
		{
			if( rigidbody2D.velocity.x != 0 )
			{
				spineAnimation.AddAnimation( "Move" , true )	;
			}
		}
	}
	
	/// <summary>
	/// Reads 0 and ignores writes when no body bone was found.
	/// </summary>
	public float BodyAngle 
	{ 
		get 
		{
			if( bodyBone != null )
			{
				return bodyBone.localEulerAngles.z;
			}
			return 0f;
		}
		set 
		{
			if( bodyBone != null )
			{
				bodyBone.localEulerAngles = new Vector3( bodyBone.localEulerAngles.x , bodyBone.localEulerAngles.y , value );
			}
		}
	}
	public virtual float SpeedAbility
	{
		get
		{
			// 3 × max(1 − slow, 0.1): no slow gives 3, slow 0.4 gives 1.8, and anything from 0.9
			// up is floored at 0.3.
			return 3 * Mathf.Max( 1f - buff[Option.Slow] , 0.1f );
		}
	}
	#endregion
	
	#region [ stat ]
	public static float KnockBackValue = 0.5f;
	public virtual void applyStat( Stat stat )
	{
		// Cloning means later HP changes on this unit leave the source Stat untouched; HP then
		// starts full.
		this.stat = stat.Clone();
		
		HP = MaxHP;
	}
	
	public string Name 
	{ 
		get
		{
			return stat.Code.ToString().UpperToSpace().ToUpper();
		}
	}
	
	public virtual float HP 
	{ 
		get
		{
			return stat.HP;
		}
		// Negative values are clamped to 0. Reaching 0 only marks the unit as dying, because
		// takeDamage is what calls die. The gauge is refreshed on every write.
		set
		{
			if( value < 0f )
			{
				value = 0f;
			}
			
			stat.HP = value;
			if( stat.HP <= 0f && !_isDying )
			{	
				_isDying = true;
			}
			
			if( hpGauge != null )
			{
				hpGauge.set( MaxHP , stat.HP );
			}
		}
	}
	
	public virtual float MaxHP 
	{ 
		get
		{
			return stat.MaxHP;
		}
	}
	
	public virtual void addEXP( int value )
	{
	}
	public virtual int EXP 
	{
		get
		{
			return stat.EXP;
		}
		set
		{
			stat.EXP = value;
		}
	}
	public virtual int Level 
	{
		get
		{
			return stat.Level;
		}
	}
	
	public virtual float Defense
	{
		get
		{
			return stat.Defense;
		}
	}
	public virtual float HeadShotBonusDamage
	{
		get
		{
			return skill[Skill.Code.HeadShotDamage].TotalValue;
		}
	}
	public virtual float WeaponDPS 
	{
		get
		{
			return stat.Damage * stat.AttackSpeed;
		}
	}
	
	/// <summary>
	/// The getter caches every Collider2D and reports only the first one's state, while the setter
	/// caches all colliders except those on the Ragdoll layer. Whichever runs first fixes the
	/// cache; reset's setter call during AwakePoolItem normally comes first.
	/// </summary>
	public bool CollidersEnabled 
	{ 
		get
		{
			if( colliders == null )
			{
				colliders = this.transform.FindAllInChildren<Collider2D>(true);
			}
			if( colliders != null )
			{
				return colliders[ 0 ].enabled;
			}
			return false;
		}
		set
		{
			if( colliders == null )
			{
				Collider2D[] temp = this.transform.FindAllInChildren<Collider2D>(true);
				List<Collider2D> list = new List<Collider2D>( );
				for( int i = 0 ; i < temp.Length ; ++i )
				{
					if( temp[i].gameObject.layer == Layer.Ragdoll )
					{
						continue;
					}
					
					list.Add( temp[ i ]);
				}
				colliders = list.ToArray( );
			}
			if( colliders != null )
			{
				for( int i = 0 ; i < colliders.Length ; ++i )
				{
					if( colliders[ i ] != null )
					{
						colliders[ i ].enabled = value;
					}
				}
			}
		}
	}
	
	#endregion
	
	#region [ event ]
	private void onSpineEvent( Spine.AnimationState state, int trackIndex , Spine.Event e)
	{
		// Forwards each Spine event to the method named by the event. DontRequireReceiver makes
		// names with no matching method a no-op.
		gameObject.SendMessage( e.Data.Name , e , SendMessageOptions.DontRequireReceiver );
	}
	
	protected virtual void onAttackStart( )
	{
	}
	protected virtual void onAttack( )
	{
	}
	protected virtual void onAttackComplete( )
	{
	}
	
	protected virtual void onMoveStateEnter( )
	{
	}
	protected virtual void onMoveStateUpdate( )
	{
	}
	protected virtual void onMoveStateExit( )
	{
	}
	
	protected virtual void onJumpStateEnter( )
	{
	}
	protected virtual void onJumpStateUpdate( )
	{
	}
	protected virtual void onJumpStateExit( )
	{
	}
	
	protected virtual void onAttackStateEnter( )
	{
	}
	protected virtual void onAttackStateUpdate( )
	{
	}
	protected virtual void onAttackStateExit( )
	{
	}
	
	protected virtual void onAimStateEnter( )
	{
	}
	protected virtual void onAimStateUpdate( )
	{
	}
	protected virtual void onAimStateExit( )
	{
	}
	
	protected virtual void onIdleStateEnter( )
	{
	}
	protected virtual void onIdleStateUpdate( )
	{
	}
	protected virtual void onIdleStateExit( )
	{
	}
	
	
	protected void onAttackEvent( Vector3 dir )
	{
		if( OnAttack != null )
		{
			OnAttack( dir );
		}
	}
	
	protected void onAttackNetworkEvent( Vector3 dir , int MonsterID , Vector2 hitLocalPosition )
	{
		if( OnAttackNetwork != null )
		{
			OnAttackNetwork( dir , MonsterID , hitLocalPosition );
		}
	}
	
	/// <summary>
	/// The shadow is released only when a ragdoll exists. A last hit on a collider named "Head"
	/// selects the head-shot path. The 3-second delayed call is a fallback that reaches onDead if
	/// the death animation's completion never arrives; OnCompleteDieAnimation kills it otherwise.
	/// </summary>
	protected virtual void onDie( )
	{
		bool headShot = false;
		
		if( ragdoll2D )
		{
			releaseShadow();
		}
		
		if( LastTakeDamage.collider != null )
		{
			if( LastTakeDamage.collider.name.Equals( "Head" ) )
			{
				headShotAnimation( );
				Audio.Play( "HeadShot" );
				headShot = true;
			}
		}
		if(! headShot )
		{
			dieAnimation( );
			Audio.Play( "MonsterDie" );
		}
		releaseHPBar();
		
		tweenDie = DOVirtual.DelayedCall( 3f ,()=>
		{
			if( gameObject.activeSelf )
			{
 				onDead(  );
			}
		}).SetId( gameObject );
	}
	
	protected virtual void createHPBar( )
	{
		// Releasing first means a repeated call never leaves an extra gauge outside the pool.
		releaseHPBar( );
		hpGauge = ObjectPool.Obtain( "UIGauge" ).GetComponent<UIGauge>( );
 		hpGauge.transform.SetParent( transform );
		hpGauge.transform.localPosition = hudPosition;
		hpGauge.setColor( 238 , 67 , 67 );
	}
	protected void releaseHPBar( )
	{
		if( hpGauge != null )
		{
			ObjectPool.Release( hpGauge.gameObject );
		}
		hpGauge = null;
	}
	
	/// <summary>
	/// A child named "Shadow" is owned and later only hidden by setting its alpha to 0. Otherwise a
	/// pooled shadow is obtained and later returned to the pool; isOwnShadow selects which release
	/// path runs.
	/// </summary>
	protected void createShadow( )
	{
		if( shadow == null )
		{
			Transform shadowTransform = transform.FindChild( "Shadow" );
			if( shadowTransform != null )
			{
				isOwnShadow = true;
				shadow = shadowTransform.GetComponent<Shadow>( );
				shadow.Alpha = 1f;
			}
			else
			{
				isOwnShadow = false;
				shadow = ObjectPool.Obtain( "Shadow" ).GetComponent<Shadow>();
				shadow.autoSize = true;
			}
			shadow.set( transform );
		}
	}
	
	protected void releaseShadow( )
	{
		if( !isOwnShadow )
		{
			if( shadow != null )
			{
				ObjectPool.Release( shadow.gameObject );
				shadow = null;
			}
		}
		else
		{
			shadow.Alpha = 0f;
			shadow = null;
		}
	}
	
	/// <summary>
	/// The order is the Die animation, then the ragdoll pushed from the last hit point with a
	/// random force of 0.8 to 1.4, then an error log.
	/// </summary>
	protected virtual void dieAnimation( )
	{
		if( spineAnimation != null && spineAnimation.Skeleton.Data.FindAnimation("Die") != null )
		{
			spineAnimation.Play( "Die" , false , true );
		}
		else if( ragdoll2D != null )
		{
			spineAnimation.state.ClearTracks();
			ragdoll2D.EnabledRagdoll = true;
			ragdoll2D.AddForce( LastTakeDamage.hitPoint , LastTakeDamage.direction , MathUtil.random(0.8f,1.4f) );
		}
		else
		{
			Log.Error( "Could not find die animation : " + stat.Code );
		}
	}
	/// <summary>
	/// Unlike dieAnimation, the last fallback plays Die. Blood effects appear only for bleeding
	/// types whose ragdoll split off a head.
	/// </summary>
	protected virtual void headShotAnimation( )
	{
		if( spineAnimation != null && spineAnimation.Skeleton.Data.FindAnimation("HeadShot") != null )
		{
			spineAnimation.Play( "HeadShot" , false , true );
		}
		else if( ragdoll2D != null )
		{
			spineAnimation.state.ClearTracks();
			ragdoll2D.EnabledRagdoll = true;
			ragdoll2D.AddForce( LastTakeDamage.hitPoint , LastTakeDamage.direction , MathUtil.random(0.6f,1.2f) , true );
			
			if( HasBlood && ragdoll2D.IsSplitHead && ragdoll2D.Head != null )
			{
				ObjectPool.Obtain( "BloodFountain" ).GetComponent<Effect>().setFollow( ragdoll2D.Head , true ).show( ragdoll2D.Head.position );
				ObjectPool.Obtain( "BloodLarge" ).GetComponent<Effect>().show( ragdoll2D.Head.position );
			}
		}
		else
		{
			spineAnimation.Play( "Die" , false , true );
		}
	}
	/// <summary>
	/// Fades the skeleton's alpha through PingPongAlpha and returns the object to the pool in its
	/// callback.
	/// </summary>
	protected virtual void onDead( )
	{
		spineAnimation.PingPongAlpha(5, () =>
		{
			ObjectPool.Release(gameObject);
		}
		, 0.1f , 0f );
	}
	
	public virtual void OnEventAnimation( Spine.Event e )
	{
	}
	public virtual void OnStartDieAnimation( Spine.AnimationState state , int trackIndex )
	{
	}
	public virtual void OnCompleteDieAnimation( Spine.AnimationState state , int trackIndex , int loopCount )
	{
		// Reads track 0 and kills the 3-second fallback so that onDead runs only once.
		string name = state.GetCurrent( 0 ).Animation.Name;
		if( name.Equals( "Die" ) || name.Equals( "HeadShot" ) )
		{
			if( tweenDie != null )
			{
				tweenDie.Kill();
			}
			onDead( );
		}
	}
	public virtual void OnAudioAnimation( Spine.Event e )
	{
	}
	public virtual void OnStartAttackAnimation( Spine.Event e )
	{
	}
	public virtual void OnCompleteAttackAnimation( Spine.Event e )
	{
	}
	public virtual void OnHitAnimation( Spine.Event e )
	{
	}
	public virtual void OnHitReset( Spine.Event e )
	{
	}
	
	public virtual void OnEffectAnimation( Spine.Event e )
	{
	}
	public virtual void OnStartMoveAnimation( Spine.Event e )
	{
	}
	public virtual void OnCompleteMoveAnimation( Spine.Event e )
	{
	}
	
	public virtual void OnAttachBuff( Buff buff )
	{
	}
	#endregion
	

	private bool triedGetComponentRagDoll2D;
	
	// -- Skill -- //
	public virtual GameObject doSkill( Skill.Code code )
	{
		// The pool key is the skill code's name. An IActiveSkill gets this unit as its owner; any
		// other object is just placed at the unit's position. The cool-down is filled either way.
		GameObject go = ObjectPool.Obtain( code.ToString() );
		IActiveSkill skillObject = go.GetComponent( typeof( IActiveSkill ) ) as IActiveSkill;
		if( skillObject != null )
		{
			skillObject.Owner = this;
		}
		else
		{
			go.transform.position = transform.position;
		}
		
		skill.fillLeftCoolDown( code );
		
		return go;
	}
	
	
	// -- Damage -- //
	private Damage _damage = new Damage();
	public Damage LastTakeDamage { get{return _damage;} set{ _damage = value;} }
	
	public virtual bool diceCritical( )
	{
		// The two chances are fractions summed and scaled to a percentage; for example, 0.1 + 0.05
		// passes 15.
		return MathUtil.Chance( ( skill[Skill.Code.Critical].TotalValue + item[Option.CriticalChance] ) * 100f );
	}
	public bool HasBlood
	{
		get
		{
 			if( stat != null )
			{
				switch( stat.Type )
				{
				case Type.Human:
				case Type.Worm:
				case Type.Zombie:
					return true;
				}
			}
			return false;
		}
	}
	
	public Collider2D BodyCollider
	{
		get
		{
			// Returns the first collider that is not a head, or the first collider if all of them
			// are heads.
			for( int i = 0 ; i < colliders.Length ; ++i )
			{
 				if( !UnitExtension.IsHead( colliders[i] ) )
				{
					return colliders[i];
				}
			}
			return colliders[0];
		}
	}
	
	
	// -- animation control -- //
	public bool WaitGroundAnimation 
	{ 
		get
		{
			return _isWaitGroundAnimation;
		}
		set
		{
			_isWaitGroundAnimation = value;
			// The ground and falling waits share one timeScale, so clearing either one resumes
			// playback even while the other is still set.
			spineAnimation.timeScale = value ? 0 : 1;
			
		}
	}
	
	public bool WaitFallingAnimation 
	{ 
		get
		{
			return _isWaitFallingAnimation;
		}
		set
		{
			_isWaitFallingAnimation = value;
			spineAnimation.timeScale = value ? 0 : 1;
		}
	}
	
	public float Alpha
	{
		get
		{
			return spineAnimation.Skeleton.A;
		}
		set
		{
			spineAnimation.Skeleton.A = value;
		}
	}
	
	// -- member -- //
	protected UIGauge hpGauge;
	private int status;
	protected SkeletonAnimation spineAnimation;
	protected Stat stat;
	protected Collider2D[] colliders;
	public Transform bodyBone;  /* 몸체에 해당하는 Bone , Head ,Eyes , Body */
	
	/// <summary>
	/// These three caches live for the instance's whole life; buff gets this unit as its owner in
	/// AwakePoolItem.
	/// </summary>
	public CachedSkill skill = new CachedSkill( );
	public CachedItemOption item = new CachedItemOption();
	public CachedBuff buff = new CachedBuff( );
	
	private bool isOwnShadow;
	private Shadow shadow;
	
	private Tweener tweenKnockBack;
	private Tween tweenDie;
	
	private bool _isWaitGroundAnimation;
	private bool _isWaitFallingAnimation;
	
	private Vector2 _pauseVelocity;
	protected int knockBackTweenID;

	/// <summary>
	/// Set by die and by the HP setter, and cleared by init.
	/// </summary>
	protected bool _isDying;
	
	[SerializeField]
	public bool customHudPosition;
	/// <summary>
	/// Local offset of the HP gauge, also used as the base position of the damage text.
	/// </summary>
	[SerializeField]
	public Vector2 hudPosition;
	
	protected SkeletonRagdoll2DEX ragdoll2D;

	[System.Serializable]
	public class Stat
	{
		public Unit.Code Code ;
		
		// basic infomation
		public int  Level;			
		public float MaxHP;
		public float HP;
		public float MinHP;
		public float MP;
		
		public int STR;
		public int INT;
		public int DEX;
		
		// attack
		public float Damage;
		public float WeaponDamage;
		public float AttackSpeed;
		public float Range;
		
		// defensive
		public float Defense;
		
		// movement
		public float Speed;			
		public float RunSpeed;
		
		// other
		public float KnockBack;
		public int EXP;
		public int Gold;
		public List< Item.DropChance > DropItems = new List< Item.DropChance >( );
 		
		public Unit.Species Species;
		public Element Element;
		public Unit.Class Class;
		public Unit.Grade Grade;
		public Unit.Type Type;
		
		/// <summary>
		/// DropItems is copied entry by entry into new DropChance objects, so editing the clone's
		/// list or entries leaves this Stat unchanged.
		/// </summary>
		public Unit.Stat Clone( )
		{
			Stat clone = new Stat( );
 			clone.Code = Code;
			clone.Level = Level;
			clone.MaxHP = MaxHP;
			clone.HP = HP;
 			clone.MinHP = MinHP;
			clone.MP = MP;
 			clone.STR = STR;
			clone.INT = INT;
			clone.DEX = DEX;
 			clone.Damage = Damage;
			clone.WeaponDamage = WeaponDamage;
			clone.AttackSpeed = AttackSpeed;
			clone.Range = Range;
 			clone.Defense = Defense;
 			clone.Speed = Speed;
			clone.RunSpeed = RunSpeed;
			clone.KnockBack = KnockBack;
			clone.EXP = EXP;
			clone.Gold = Gold;
			clone.Species = Species;
			clone.Element = Element;
			clone.Class = Class;
			clone.Grade = Grade;
			clone.Type = Type;
			for( int i = 0 ; i < DropItems.Count ; ++i )
			{
				Item.DropChance temp = new Item.DropChance( );
				temp.Chance = DropItems[i].Chance;
				temp.Code = DropItems[i].Code;
				clone.DropItems.Add(temp);
			}
			return clone;
		}
		
		
	}
	
	public class SpeciesStat
	{
		public Unit.Species Code;
		public float BaseHP;
		public float BaseMP;
		public int BaseEXP;
		public float FinalEXP;
		
		public int STR;
		public int INT;
		public int DEX;
		
		public Unit.Bonus Bonus;
	}
	
	public class ClassStat
	{
		public List< Skill.Code > DefaultSkills = new List< Skill.Code >( );
		
		public string MainStat;
		public Item.Code DefaultWeapon;
		
		public float BonusHP;
		public float BonusMP;
		
		public float HPPerStrOnLevelUp;
		public float MPPerIntOnLevelUp;
		
		
		
	}
	
	public struct Bonus
	{
		public float Damage;
		public float AttackSpeed;
		public float Defense;
		public float Speed;
		public float KnockBack;
		public float EXP;
		public float Gold;
	}
}
