/*
 * Drives the player-controlled unit: it binds a CharacterData record to skills, items, weapon, pet
 * and skin, and derives combat, recovery and experience numbers from that data. linkData is the
 * entry point that fills the data, then equips the weapon and pet; most stat properties read data,
 * so they need linkData to have run first. Spine animation callbacks and state-enter hooks switch
 * SkeletonUtilityBone modes between following the animation and being overridden by code, so the
 * body and weapon can aim on their own. Tweens are tagged with this GameObject, so DOTween.Kill,
 * Pause and Play on it reach them together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerBase : Unit {
	/** static */
	public static EncFloat DamagePerStat = 0.05f;
	public static EncFloat DefensePerStat = 0.05f;
	public static EncFloat DodgePerStat = 0.025f;
	public static EncFloat MPRecoveryPerStat = 0.025f;

	/** Protected Field */
	protected CharacterData data;

	public Transform weaponBone;
	public Collider2D bodyCollider;

	protected Transform meleeSlot = null;

	public SkeletonUtilityBone meleeBoneUtility;
	protected SkeletonUtilityBone bodyBoneUtility;
	protected SkeletonUtilityBone weaponBoneUtility;
	protected SkeletonUtilityBone pelvisBoneUtility;
	protected BoneFollower weaponBoneFollower;
	protected PlayerSkin skin;

	public Pet pet = null;

	public event System.Action<int> OnDoSkill;

	protected DarkTonic.MasterAudio.PlaySoundResult walkSound = null;

	protected IActiveSkill waitingActiveSkill = null;

	public int RevivalCount = 0;

	protected Tweener tweenReload;

	/// <summary>
	/// Monsters that have dealt contact damage within the last second. Each entry is removed by a
	/// delayed call one second after it is added.
	/// </summary>
	protected List<Monster> collidedMonsterList = new List<Monster>();

	protected PhotonView photonView = null;

	protected Vector2 LookingDirection;

	private Vector3 bodyPositionBeforeRebound;
	private Tweener bodyPositionTween = null;

	/// <summary>
	/// Playback time of the Idle animation on track 1, saved when an attack starts so that Idle
	/// resumes from the same point afterwards.
	/// </summary>
	protected float _idleAnimationTime;
	protected WeaponBase _equippedWeapon;
	/// <summary>
	/// Species and class are cached in linkData, so STR, MaxHP and other lookups don't cast data
	/// fields on every read.
	/// </summary>
	private Unit.Species _cachedSpecies;
	private Unit.Class _cachedClass;

	/// <summary>
	/// Resets a pooled player for reuse. It locates bones and components that are not yet set, sets
	/// how each bone follows or overrides the skeleton, clears contact and skill state, restarts
	/// HP/MP recovery and faces left.
	/// </summary>
	public override void init() {
		base.init ();

		// Registers this unit as the global player. doSkill compares against this to decide
		// whether MP is charged.
		GameMap.Player = this;

		RevivalCount = 0;

		if (null == weaponBone){
			weaponBone = transform.FindInChildren("Weapon");
		}

		if (null != bodyBone){
			bodyBoneUtility = bodyBone.GetComponent<SkeletonUtilityBone>();
		}

		if (null != weaponBone){
			weaponBoneUtility = weaponBone.GetComponent<SkeletonUtilityBone>();
		}

		if (null == pelvisBoneUtility){
			pelvisBoneUtility = transform.FindInChildren("Pelvis").GetComponent<SkeletonUtilityBone>();
		}

		if (null == weaponBoneFollower){
			weaponBoneFollower = weaponBone.GetComponent<BoneFollower>();
		}

		if (null == skin){
			skin = GetComponent<PlayerSkin>();
		}

		// The weapon's BoneFollower is off while alive, so code can aim the weapon. dieAnimation
		// turns it back on so the weapon follows the falling skeleton.
		weaponBoneFollower.valid = false;
		weaponBoneFollower.followBoneRotation = false;
		weaponBoneFollower.followZPosition = false;

		pelvisBoneUtility.SetMode(SkeletonUtilityBone.Mode.Override, false, false, false, false, true);

		bodyBoneUtility.SetMode(SkeletonUtilityBone.Mode.Follow, false, true, true, false, false);

		weaponBoneUtility.SetMode(SkeletonUtilityBone.Mode.Override, false, false, true, false, false);

		spineAnimation.state.CallBack.Set ("Die")
			.OnComplete(OnCompleteDieAnimation)
			.OnStart(OnStartDieAnimation)
			.OnEvent(onEventAnimation);

		// Pending delayed removals were tagged with this GameObject and are killed on the next
		// line, so the list must be emptied here or its entries would never be removed.
		collidedMonsterList.Clear ();

		DOTween.Kill(gameObject);

		waitingActiveSkill = null;

		OnDoSkill = null;

		// Stopping by name works only because the coroutine was also started by name, and it keeps
		// a second recovery loop from running.
		StopCoroutine("coRecovery");
		StartCoroutine("coRecovery");

		onIdleStateEnter();

		lookAtDirection(-Vector2.right);

		photonView = GetComponent<PhotonView>();
	}

	protected override void createHPBar(){
		base.createHPBar();
		// Raises the HP bar by 0.2 units above the position the base class gives it.
		hpGauge.transform.localPosition = new Vector3(hpGauge.transform.localPosition.x, 
			hpGauge.transform.localPosition.y + 0.2f, 
			hpGauge.transform.localPosition.z);
	}

	/// <summary>
	/// Returns the pet to the pool, silences footsteps and kills tweens tagged with this object
	/// before the base release.
	/// </summary>
	public override void OnReleasePoolItem() {
		releasePet();
		stopWalkSound();
		DOTween.Kill(gameObject);
		base.OnReleasePoolItem();
	}

	public override void onPause(){
		base.onPause();
		DOTween.Pause(gameObject);
		// The weapon's own tweens, such as those DOTween.IsTweening checks in lookAtDirection, are
		// targeted by the weapon GameObject, so they are paused separately.
		DOTween.Pause(EquippedWeapon.gameObject);
	}

	public override void onResume(){
		base.onResume();
		DOTween.Play (gameObject);
		DOTween.Play(EquippedWeapon.gameObject);
	}

	/// <summary>
	/// Brings a dead player back with full HP/MP from the current character, reset cooldowns and
	/// three seconds of Undead.
	/// </summary>
	public void revival() {
		// The count is read before reactivation and written back plus one afterwards, so it still
		// grows even when the reactivation path resets it (init sets it to 0).
		var revivalCount = RevivalCount;

		gameObject.SetActive(true);

		AwakePoolItem();

		linkData(Character.Current, true);

		skill.resetAllCoolDown();
		buff.add(Buff.Undead, 3f);

		RevivalCount = revivalCount + 1;
	}

	public void forceFixedUpdate() {
        FixedUpdate();
    }

	public void attackOrPunch(Vector2 direction){
		if (EquippedWeapon.IsHand) {
		} else {
			attack(direction);
		}
	}

	/// <summary>
	/// Plays the Punch animation only when the weapon's delay has run out, then starts the delay
	/// again from the weapon's AttackSpeed.
	/// </summary>
	public void punch(Vector2 direction){
		lookAtDirection(direction);
		if (EquippedWeapon.LeftDelay <= 0) {
			spineAnimation.Play("Punch", false, true);
			EquippedWeapon.LeftDelay = EquippedWeapon.AttackSpeed;
		}
	}

	public virtual void attackNetwork(Vector2 direction, int monsterID, Vector2 rayLocalPosition){
	}

	/// <summary>
	/// On the ground it queues the looping Move animation with footsteps. In the air it queues
	/// Jump, but only if the skeleton defines that animation.
	/// </summary>
	public override void move(float speed, bool callOnMoveStart = true){
		if (IsGround) {
			spineAnimation.AddAnimation("Move", true, 0f, true);

			playWalkSound();
		} else if (null != spineAnimation.skeleton.Data.FindAnimation("Jump")) {
			spineAnimation.AddAnimation("Jump", true, 0f, true);
		}

		base.move(speed, callOnMoveStart);
	}

	public override void stopMove(bool callOnMoveStop = true){
		stopWalkSound();
		base.stopMove(callOnMoveStop);
	}

	/// <summary>
	/// Turns the whole unit toward dir. The weapon is only re-aimed when no tween is running on it,
	/// so a tween moving the weapon is not overridden.
	/// </summary>
	public override void lookAtDirection(Vector3 dir){
		bool flipX = dir.x < 0;


		base.lookAtDirection(dir);
		if (null != EquippedWeapon && !DOTween.IsTweening(EquippedWeapon.gameObject)) {
			lookAtDirectionWeapon(dir);
		}

		TopDirection = flipX? UnitPhysics.Left : UnitPhysics.Right;
		LookingDirection = dir;
	}

	protected void lookAtDirectionWeapon(float x, float y){
		lookAtDirectionWeapon(new Vector3(x, y, 0));
	}

	/// <summary>
	/// Points the weapon bone along dir, then mirrors its local Y scale (-1 facing right, 1 facing
	/// left) so the sprite is not upside down after it is rotated.
	/// </summary>
	protected void lookAtDirectionWeapon(Vector3 dir){
		weaponBone.LookAtDirection2D(dir);
		var scale = weaponBone.localScale;
		bool flipX = dir.x < 0;
		scale.y = flipX ? 1 : -1;
		weaponBone.localScale = scale;
	}

	/// <summary>
	/// Kicks the body bone 0.05 local units and tweens it back over 0.083 seconds. A call made
	/// while a rebound is still moving cancels it and snaps the body home instead of starting a new
	/// kick.
	/// </summary>
	public virtual void rebound(float value){
		if (IsRebounding) {
			bodyPositionTween.Kill(false);
			bodyBone.localPosition = bodyPositionBeforeRebound;
		} else {
			bodyPositionBeforeRebound = bodyBone.localPosition;
			Vector3 to = bodyPositionBeforeRebound;
			// The sign is TopDirection.x times the negated Direction.x: when upper body and legs
			// face the same way the offset is +0.05, and when they face opposite ways it is -0.05.
			to.x -= 0.05f * TopDirection.x * + -Direction.x;
			bodyBone.SetLocalX(to.x);
			bodyPositionTween = DOTween
			       .To(x => {
				bodyBone.SetLocalX(x);
				}, to.x, bodyPositionBeforeRebound.x, 0.083f)
			       .OnComplete(() => {
				bodyBone.localPosition = bodyPositionBeforeRebound;
			})
			       .SetId(gameObject);
		}
	}

	/// <summary>
	/// True only while the rebound tween is playing and the body is still displaced from its saved
	/// position.
	/// </summary>
	public bool IsRebounding {
		get {
			if (null != bodyPositionTween && bodyPositionTween.IsPlaying()) {
				return bodyBone.localPosition != bodyPositionBeforeRebound;
			}

			return false;
		}
	}

	public virtual void cancelRebound(){
		if (IsRebounding) {
			bodyPositionTween.Kill(false);
			// A saved position of exactly zero is treated as never saved and is not restored.
			if(bodyPositionBeforeRebound != Vector3.zero)
				bodyBone.localPosition = bodyPositionBeforeRebound;

			if(null != state)
				state.Attacking = false;
		}
	}

	/// <summary>
	/// Called once for every level gained inside the EXP setter, so a large gain can grant several
	/// skill points and effects in one call.
	/// </summary>
	protected virtual void onLevelUp(){
		data.SkillPoint++;
		ObjectPool.Obtain("LevelUP").GetComponent<LevelUPEffect>().setFollow(transform)
			.show();
	}

	/** Controller Event Start */
	private void OnTriggerStay2D(Collider2D other) {
		// Contact damage from monsters. Colliders on the MonsterWeapon layer are excluded, and a
		// monster can hurt the player by touch at most once per second.
		if (GameMap.Pause) { return; }
		var monster = other.GetComponentInParent<Monster>();
		if (null != monster && other.gameObject.layer != Layer.MonsterWeapon && null == collidedMonsterList.Find((Monster x) => { return x == monster; } ) ) {
			collidedMonsterList.Add(monster);
			// Tagged with this GameObject, so DOTween.Kill in init and on release cancels it. That
			// is why init clears the list as well.
			DOVirtual.DelayedCall(1, () => {
				collidedMonsterList.Remove(monster);
			})
			.SetId(gameObject);

			Damage damage = default(Damage);
			damage.attacker = monster;
			damage.value = monster.Damage;
			damage.collider= bodyCollider;

			takeDamage(damage);
		}
	}

	/** Controller Event End */

	public override float takeDamage (Damage damage)
	{	
		if (!buff.has (Buff.Invisible)) {
			if (buff.has (Buff.MagicArmor)) {
				var magicArmor = buff.get (Buff.MagicArmor);
				// The armor soaks the hit. With armor 10 and damage 15, armor becomes -5, the hit
				// goes on with 5 damage and the buff is removed. With damage 8, armor keeps 2 and
				// nothing gets through.
				magicArmor.Value -= damage.value;
				if (magicArmor.Value > 0) {
					return 0; 
				}

				damage.value = Mathf.Abs (magicArmor.Value);

				buff.remove (Buff.MagicArmor);
			}

			if (diceDodge ()) {
				UIHudText.Show ("MISS", 
					(Vector2)transform.position + hudPosition, 
					transform.position.y + hudPosition.y + 0.5f, 
					0.5f, true).setColor (0x74, 0xFF, 0x3E, 0xFF);
				damage.value = 0f;

				// A dodge is still recorded as the last hit, with value 0, even though no damage
				// is applied.
				LastTakeDamage = damage;
				return 0f;
			} else {
				damage.value = calcDamageByDefense (damage.value);

				Audio.Play((Unit.Species)data.Species + "Hurt");

				return base.takeDamage (damage);
			}
		} else {
			return 0f;
		}
	}

    /** Animation Event Delegate Start */
	protected virtual void onEventAnimation(Spine.Event e){}

    /// <summary>
    /// Spine events are matched by their string payload. WaitGround and WaitFalling raise flags
    /// that other code waits on, and a Jump event launches a jump with force 3.
    /// </summary>
    protected virtual void onEventAnimation(Spine.AnimationState state, int trackIndex, Spine.Event e){
		if (e.String.Equals ("WaitGround")) {
			WaitGroundAnimation = true;
		} else if(e.String.Equals("WaitFalling")) {
			WaitFallingAnimation = true;   
		} else if (e.String.Equals ("Jump")) {
			jump (3f);
		}

    }
	protected virtual void onStartAttackAnimation(){
		EquippedWeapon.gameObject.SendMessage("ready", SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void onHitAnimation(){
		EquippedWeapon.gameObject.SendMessage("hit", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Ends the attack. The skeleton returns to its setup pose only when standing still, and the
	/// body goes back to following the animation only when neither moving nor jumping.
	/// </summary>
	protected virtual void onCompleteAttackAnimation(){
		state.Attacking = false; 

		if (!state.Moving) {
			spineAnimation.skeleton.SetToSetupPose ();
		}

		if (!state.Moving && !state.Jumping) {
			bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Follow;
			bodyBoneUtility.position = bodyBoneUtility.rotation = true;
			bodyBoneUtility.DoUpdate ();
		}
    }

	/// <summary>
	/// Hands every bone back to the animation so the Die clip can play, restores the skin from
	/// data, and pops the body up at 5 units per second with half the horizontal facing as sideways
	/// drift.
	/// </summary>
	protected override void dieAnimation(){
		bodyBoneUtility.SetMode(SkeletonUtilityBone.Mode.Follow, true, true, true, true, true);
		pelvisBoneUtility.SetMode(SkeletonUtilityBone.Mode.Follow, true, true, true, true, true);
		weaponBoneUtility.SetMode(SkeletonUtilityBone.Mode.Override, false, false, false, false, false);

		weaponBoneFollower.valid = true;
		weaponBoneFollower.followBoneRotation = true;
		weaponBoneFollower.followZPosition = true;

		spineAnimation.state.ClearTracks();
		spineAnimation.ResetBone();
		
		skin.Class = (Unit.Class)data.Class;
		skin.Species = (Unit.Species)data.Species;

		rigidbody2D.velocity = new Vector2(Direction.x / 2, 5f);

		IsGround = false;

		spineAnimation.Play("Die", false, true);

		stopWalkSound ();

		Audio.Play((Unit.Species)data.Species + "Death");
	}

	public override void OnStartDieAnimation (Spine.AnimationState state, int trackIndex)
	{	
	}

	public override void OnCompleteDieAnimation (Spine.AnimationState state, int trackIndex, int loopCount)
	{
	}

	/// <summary>
	/// After landing in the Die animation the body stops sliding. Otherwise, landing while moving
	/// horizontally starts footsteps again.
	/// </summary>
	protected override void OnGround ()
	{
		base.OnGround ();
		if (WaitGroundAnimation) {
			WaitGroundAnimation = false;
		} 

		if (spineAnimation.AnimationName != null && spineAnimation.AnimationName.Equals ("Die")) {
			rigidbody2D.velocity = Vector2.zero;
		} else if (rigidbody2D.velocity.x != 0) {
			walkSound = Audio.Play("Walk");
		}
	}

	public override bool jump (float value, bool callOnJump = true)
	{
		bool jumped = base.jump (value, callOnJump);

		if (jumped) {
			Audio.Play ("Jump");

			stopWalkSound ();
		}

		return jumped;
	}

	/// <summary>
	/// Plays a skill set through setWaitingActiveSkill and clears it, so it runs once. Callers must
	/// ensure one is set.
	/// </summary>
	protected virtual void doWaitingActiveSkill(){
		waitingActiveSkill.play();
		waitingActiveSkill = null;
	}

	/// <summary>
	/// Takes code control of the body bone for aiming and removes Idle from track 1, saving its
	/// time so onIdleStateEnter can resume it.
	/// </summary>
	protected override void onAttackStateEnter ()
	{
		base.onAttackStateEnter ();

		bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Override;
		bodyBoneUtility.position = bodyBoneUtility.rotation = bodyBoneUtility.scale = true;

		Spine.TrackEntry idleTrack = spineAnimation.state.GetCurrent (1);
		if (null != idleTrack && idleTrack.Animation.Name.Equals ("Idle")) {
			_idleAnimationTime = idleTrack.Time;
			spineAnimation.state.ClearTrack (1);
		}
	}

	/// <summary>
	/// Gives the body back to the animation, lowers the weapon to a resting angle (-0.4 on y) on
	/// the facing side, and restarts Idle at the saved time.
	/// </summary>
	protected override void onIdleStateEnter()
	{
		bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Follow;
		bodyBoneUtility.position = bodyBoneUtility.rotation = bodyBoneUtility.scale = true;

		lookAtDirectionWeapon(TopDirection.x, -0.4f);

		spineAnimation.AddAnimation ("Idle", true, 0f, true);
		spineAnimation.state.GetCurrent (1).Time = _idleAnimationTime;
		spineAnimation.Play ("Idle", true, false);
	}

	/// <summary>
	/// While moving, body position follows the animation but rotation and scale are driven by code
	/// through crookBody on every update.
	/// </summary>
	protected override void onMoveStateEnter ()
	{
		bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Override;
		bodyBoneUtility.position = false;
		bodyBoneUtility.rotation = bodyBoneUtility.scale = true;

		crookBody ();
	}

	protected override void onMoveStateUpdate ()
	{
		crookBody ();
	}

	protected override void onJumpStateEnter ()
	{
		bodyBoneUtility.mode = SkeletonUtilityBone.Mode.Override;
		bodyBoneUtility.position = bodyBoneUtility.rotation = bodyBoneUtility.scale = true;
		crookBody ();
	}

	protected override void onJumpStateUpdate ()
	{
		crookBody ();
	}

	/// <summary>
	/// Starts footsteps only if none are playing, so repeated move calls don't stack the sound.
	/// </summary>
	protected void playWalkSound(){
		if (null != walkSound) {
			if (walkSound.ActingVariation.IsPlaying) {
				return;
			} else {
				walkSound = Audio.Play("Walk");
			}
		} else {
			walkSound = Audio.Play("Walk");
		}
	}

	protected void stopWalkSound(){
		if (null != walkSound) {
			walkSound.ActingVariation.Stop(false);
		}
	}

	/// <summary>
	/// Only when moving horizontally: faces the body along the legs, tilts it to 105 degrees and
	/// lowers the weapon.
	/// </summary>
	protected virtual void crookBody(){
		if (rigidbody2D.velocity.x != 0) {
			bodyBoneUtility.FlipX (Direction == UnitPhysics.Right);
			BodyAngle = 105;

			lookAtDirectionWeapon(new Vector3(TopDirection.x, -0.4f, 0));
		}
	}

	/// <summary>
	/// Found again under the weapon bone whenever the cached weapon is missing or inactive, as
	/// after a weapon is released to the pool and another is obtained.
	/// </summary>
	public WeaponBase EquippedWeapon { 
		get { 
			if (null == _equippedWeapon || !_equippedWeapon.gameObject.activeSelf) {
				_equippedWeapon = weaponBone.FindInChildren<WeaponBase> (); 
			}
			return _equippedWeapon;
		}
	}

	public ItemSlot MainWeapon {
		get {
			return data.getSlot ((int)Item.Slot.Weapon);
		}
	}

	public ItemSlot SecondWeapon {
		get {
			return data.getSlot ((int)Item.Slot.SecondWeapon);
		}
	}

	/// <summary>
	/// Leg facing comes from the pelvis flip. When set, the upper body and weapon follow only if
	/// the player is not aiming or attacking, so shooting one way while walking the other keeps the
	/// aim.
	/// </summary>
	public override Vector2 Direction {
		get{ return pelvisBoneUtility.flipX ? UnitPhysics.Right : UnitPhysics.Left;}

		set {
			pelvisBoneUtility.FlipX (value == UnitPhysics.Right);

			if (!state.Aiming && !state.Attacking) {
				TopDirection = value;
				lookAtDirectionWeapon(new Vector3(value.x, -0.4f, 0));
			}
		}
	}

	/// <summary>
	/// Upper-body facing comes from the body bone flip. The setter also turns the bone 0 or 180
	/// degrees around Y.
	/// </summary>
	public Vector2 TopDirection {
		get {
			return bodyBoneUtility.flipX ? UnitPhysics.Right : UnitPhysics.Left;
		}

		set{
			bodyBone.SetRotationY (value == UnitPhysics.Right ? 0 : 180);
			bodyBoneUtility.FlipX (value == UnitPhysics.Right);
		}
	}

	public override int Level { get { return data.Level; } }

	/// <summary>
	/// With no data linked it reads as 1. The setter clamps to [0, MaxHP], marks the unit as dying
	/// at 0 and refreshes the HP gauge.
	/// </summary>
	public override float HP {
		get { 
			return null == data ? 1 : data.HP; 
		}

		set {
			value = Mathf.Max (0, value);
			value = Mathf.Min (value, MaxHP);
			data.HP = value;	
			if (data.HP <= 0f) {
				_isDying = true;
			}

			if(null != hpGauge) {
				hpGauge.set(MaxHP, data.HP);
			}
		}
	}

	public float HPRecovery { get {
			return skill[Skill.Code.HPRecovery].TotalValue + item[Option.HPRecovery];
	} }

	public float MPRecovery { get { return skill[Skill.Code.MPRecovery].TotalValue + item[Option.MPRecovery] + StatMPRecovery; } }

	public virtual float MP { get { return data.MP; } 
		set {
			value = Mathf.Max (0, value);
			value = Mathf.Min (value, MaxMP); 
			data.MP = value;
		}
	}

	public int STR { get { return UnitInfo.GetData(Species).STR; } }
	public int INT { get { return UnitInfo.GetData(Species).INT; } }
	public int DEX { get { return UnitInfo.GetData(Species).DEX; } }

	public int ItemSTR { get { return (int)item[Option.STR]; } }
	public int ItemINT { get { return (int)item[Option.INT]; } }
	public int ItemDEX { get { return (int)item[Option.DEX]; } }

	/// <summary>
	/// Damage bonus from the class's main stat, using species base plus item points above 8. An
	/// unknown main stat gives 0.
	/// </summary>
	public float StatDamage { get { 
			string mainStat = UnitInfo.GetData(Class).MainStat;
			if(mainStat.Equals("STR")) {
				return (STR + ItemSTR - 8) * DamagePerStat;
			} else if(mainStat.Equals("INT")) {
				return (INT + ItemINT - 8) * DamagePerStat;
			} else if(mainStat.Equals("DEX")) {
				return (DEX + ItemDEX - 8) * DamagePerStat;
			} else {
				return 0f;
			}
		} 
	}

	protected float DodgeChance { get { return skill[Skill.Code.Dodge].TotalValue + item[Option.DodgeChance] + StatDodgeChance; } }

	public float StatDodgeChance { get { return (DEX + ItemDEX - 8) * DodgePerStat; } }
	public float StatMPRecovery { get { return (INT + ItemINT - 8) * MPRecoveryPerStat; } }
	public float StatDefense { get { return (STR + ItemSTR - 8) * DefensePerStat; } }

	public int SkillPoint { get { return data.SkillPoint; }}
	/// <summary>
	/// Sum of species base, class bonus, skills, items and a growth term HPPerStrOnLevelUp * STR *
	/// (Level - 1), which is zero at level 1. STR here is the species value without item points.
	/// </summary>
	public override float MaxHP { get { return UnitInfo.GetData(Species).BaseHP + UnitInfo.GetData(Class).BonusHP + skill[Skill.Code.HP].TotalValue + item[Option.HP] + UnitInfo.GetData(Class).HPPerStrOnLevelUp * (STR * (Level - 1)); } }
	public virtual float MaxMP { get { return UnitInfo.GetData(Species).BaseMP + UnitInfo.GetData(Class).BonusMP + skill[Skill.Code.MP].TotalValue + item[Option.MP] + UnitInfo.GetData(Class).MPPerIntOnLevelUp * (INT * (Level - 1)); } }

	/// <summary>
	/// Scales by BonusEXP and truncates: 100 EXP with a bonus of 0.2 adds 120.
	/// </summary>
	public override void addEXP (int value)
	{
		value = (int)(value * (1 + BonusEXP));
		EXP += value;	
	}

	public override int EXP {
		get {
			return data.Exp;
		}

		// Carries overflow across levels. With 250 EXP, needing 100 then 120, it levels twice and
		// keeps 30, calling onLevelUp each time.
		set {
			data.Exp = value;

			int requireExp = NextEXP;
			while (requireExp <= data.Exp) {
				data.Exp -= requireExp;
				data.Level++;
				onLevelUp ();
				requireExp = NextEXP;
			} 
		}
	}

	public int NextEXP {
		get {
			return (int)calcNextEXP (Level);
		}
	}

	public virtual float BonusEXP { get { return skill[Skill.Code.BonusExp].TotalValue + item[Option.BonusExp]; } }
	public virtual float BonusGold { get { return skill[Skill.Code.BonusGold].TotalValue + item[Option.BonusGold]; } }
	/// <summary>
	/// Item defense is multiplied by the sum of species growth, the defense skill and STR-based
	/// defense, so with no item defense the result is 0.
	/// </summary>
	public override float Defense { get { 
			float defenseGrow = UnitInfo.GetData ((Unit.Species)data.Species).Bonus.Defense;
			return item[Option.Defense] * (defenseGrow + skill[Skill.Code.Defense].TotalValue + StatDefense);
		} 
	}

	public virtual Vector3 Aim { 
		get { 
			if (null != EquippedWeapon && null != EquippedWeapon.AimTransform) {
				// With an aim transform, the point is taken in its local space at its own x offset
				// negated. Otherwise the weapon bone's position is used.
				return EquippedWeapon.AimTransform.TransformPoint(-EquippedWeapon.AimTransform.localPosition.x, 0, 0);
			}
			return weaponBone.position; 
		}
	}

	/// <summary>
	/// Product of four factors: weapon damage with mastery, element bonus, stat bonus and the
	/// damage skill.
	/// </summary>
	public virtual float Damage { get {
			return DamageMasteryItem 
				* (1f + getBonusElementDamage(ItemExtension.GetData(EquippedWeapon.Code).Element))
					* (1f + StatDamage)
					* (1f + skill[Skill.Code.Damage].TotalValue);
		}
	}

	/// <summary>
	/// Weapon damage raised by species, item and buff percentages, then by the mastery matching the
	/// weapon type. Types not listed get no mastery factor, and 1 is returned with no weapon.
	/// </summary>
	private float DamageMasteryItem { get { 
			if (null == EquippedWeapon) {
				return 1;
			}
			float damage = EquippedWeapon.Damage * (1f + BonusStat.Damage + item[Option.PercentDamage] + buff[Option.Damage]);
			switch (ItemExtension.GetData (EquippedWeapon.Code).Type) {
			case Item.Type.Bow:
				damage *= (1f + skill [Skill.Code.BowMastery].TotalValue + item [Option.BowDamage]);
				break;
			case Item.Type.Pistol:
				damage *= (1f + skill [Skill.Code.PistolMastery].TotalValue + skill [Skill.Code.GunDamage].TotalValue);
				break;
			case Item.Type.ShotGun:
				damage *= (1f + skill [Skill.Code.RifleMastery].TotalValue + skill [Skill.Code.GunDamage].TotalValue + item [Option.ShotGunDamage]);
				break;
			case Item.Type.Rifle:
				damage *= (1f + skill [Skill.Code.RifleMastery].TotalValue + skill [Skill.Code.GunDamage].TotalValue);
				break;
			case Item.Type.Staff:
			case Item.Type.Wand:
				damage *= 1f + skill [Skill.Code.StaffMastery].TotalValue;
				break;
			case Item.Type.Shuriken:
				damage *= 1f + skill [Skill.Code.ShurikenMastery].TotalValue;
				break;
			}
			return damage;
		} 
	}

	private float getBonusElementDamage(Element e) {
		switch (e) {
		case Element.Fire :
			return item [Option.FireDamage] + skill [Skill.Code.FireMastery].TotalValue;
		case Element.Lightning :
			return item [Option.LightningDamage] + skill [Skill.Code.LightningMastery].TotalValue;
		case Element.Physics :
			return item [Option.PhysicsDamage];
		case Element.Ice :
			return item [Option.ColdDamage] + skill [Skill.Code.ColdMastery].TotalValue;
		case Element.Poison :
			return item [Option.PoisonDamage] + skill [Skill.Code.PoisonMastery].TotalValue;
		}

		return 0f;
	}

	public float AttackSpeed { get { 
			if (null == EquippedWeapon) {
				return 0.5f;
			}
			return EquippedWeapon.AttackSpeed / (1f + BonusStat.AttackSpeed + ( item [Option.AttackSpeed] - EquippedWeapon.AttackSpeed ));
		}
	}

	public virtual float DPS { get { return Damage / (1f + AttackSpeed); } }

	public float DamageElement(Element e){
		return DamageMasteryItem * (1f + getBonusElementDamage(e));
	}

	public float DPSElement(Element e){
		return DamageElement(e) / (1f + AttackSpeed);
	}

	public Unit.Bonus BonusStat {
		get {
			return UnitInfo.GetData((Unit.Species)data.Species).Bonus;
		}
	}

	public override float SpeedAbility { 
		get { 
			return 3f * (1 + skill [Skill.Code.Speed].TotalValue
				+ item [Option.Speed]
				+ buff[Option.Speed]);
		} 
	}

	public override float JumpAbility { 
		get { 
			return 5.75f * (1 + skill [Skill.Code.Jump].TotalValue
				+ item [Option.Jump]
				+ buff[Option.Jump]);
		} 
	}

	/// <summary>
	/// DodgeChance is a fraction and MathUtil.Chance takes a percent, so 0.1 becomes 10.
	/// </summary>
	public virtual bool diceDodge(){
		return MathUtil.Chance (DodgeChance * 100);
	}

	public void setWaitingActiveSkill(IActiveSkill skill){
		waitingActiveSkill = skill;
	}

	/// <summary>
	/// Eases from BaseEXP at level 0 to FinalEXP at level 550 along a quarter cosine. At level 275
	/// the cost is BaseEXP + (FinalEXP - BaseEXP) * (1 - cos 45°), about 29% of the span. Past 550
	/// it grows linearly at the 549-to-550 step.
	/// </summary>
	protected float calcNextEXP(int level){
		float W = Mathf.Min (level, 550) / 550f;
		float B = UnitInfo.GetData ((Unit.Species)data.Species).FinalEXP;
		float A = UnitInfo.GetData ((Unit.Species)data.Species).BaseEXP;
		B -= A;
		float result = -B * Mathf.Cos (W / 1f * Mathf.PI / 2) + B + A;

		if (550 < level) {
			float growPerLevel = calcNextEXP(550) - calcNextEXP(550 - 1);
			result += growPerLevel * (level - 550);
		}

		return result;
	}

	/// <summary>
	/// Defense works as a divisor: with Defense 50, damage 30 becomes 30 / 1.5 = 20.
	/// </summary>
	protected float calcDamageByDefense(float damage){
		return damage / (1f + Defense / 100f);
	}

	public override GameObject doSkill (Skill.Code code)
	{
		// Mana is charged only in RPG mode or for the registered player. Other units run the skill
		// free of cost and get null back.
		if (GameMap.mode == GameMode.Rpg || this == GameMap.Player) {
			float mp = skill [code] [Option.RequireMP];
			// ManaMastery removes a fraction of the cost: 20 MP at 0.25 mastery costs 15.
			mp = mp - (mp * skill [Skill.Code.ManaMastery].TotalValue);

			if (mp <= MP) {
				MP -= mp;
				GameObject skillObject = base.doSkill (code);

				onDoSkill (code, skillObject);

				if (null != OnDoSkill) {
					OnDoSkill ((int)code);
				}
				return skillObject;
			} else {
				UI.HudToast (T.Message.NotEnoughMP);
				return null;
			}
		} else {
			base.doSkill (code);
			return null;
		}
	}

	protected virtual void onDoSkill(Skill.Code code, GameObject skillObject){}

	public Unit.Species Species { get { return _cachedSpecies; } }

	public Unit.Class Class { get { return _cachedClass; } }

	/// <summary>
	/// Waits until data is linked, then every 0.1 seconds adds 2 HP/s and 1 MP/s (3 for INT
	/// classes), each scaled by its recovery bonus. Nothing is added at 0 HP, and the loop stalls
	/// while the game is paused.
	/// </summary>
	protected IEnumerator coRecovery(){
		while (null == data) {
			yield return null;
		}
		float tickTime = 0.1f;
		float hpPerSecond = 2;
		float mpPerSecond = UnitInfo.GetData (Class).MainStat.Equals ("INT") ? 3 : 1;

		while (true) {
			while (GameMap.Pause) {
				yield return null;
			}

			if(HP > 0f) {
				HP += hpPerSecond * (1f + HPRecovery) * tickTime;
				MP += mpPerSecond * (1f + MPRecovery) * tickTime;
			}

			yield return new WaitForSeconds(tickTime);

			while (GameMap.Pause) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Swaps the main and second weapon slots of the current character when the second one is
	/// filled, then relinks without resetting, so HP, MP and durability carry over.
	/// </summary>
	public virtual bool trySwapWeapon() {
		int secondSlot = (int)Item.Slot.SecondWeapon;
		int mainSlot = (int)Item.Slot.Weapon;
		if (Character.Current.getSlot(secondSlot).Code != (int)Item.Code.None) {
			var secondWeapon = Character.Current.dequip(secondSlot);
			var previousWeapon = Character.Current.equip(mainSlot, secondWeapon);
			Character.Current.equip(secondSlot, previousWeapon);
			GameMap.Player.linkData(Character.Current, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the Melee slot once, under the weapon bone, with a bone utility and follower bound to
	/// the skeleton's Melee bone. Later calls reuse it.
	/// </summary>
	private void createMeleeSlot(){
		if (null == meleeSlot) {
			meleeSlot = new GameObject ("Melee").transform;
			meleeSlot.transform.SetParent (weaponBone);
			meleeBoneUtility = meleeSlot.gameObject.AttachComponent<SkeletonUtilityBone> ();
			meleeBoneUtility.boneName = "Melee";
			meleeBoneUtility.position = meleeBoneUtility.scale = meleeBoneUtility.zPosition = meleeBoneUtility.rotation = true;
		
			var followbone = meleeSlot.gameObject.AttachComponent<BoneFollower> ();
			followbone.boneName = "Melee";
			followbone.followBoneRotation = true;
			followbone.followZPosition = false;
		}
	}

	public void clearCachedItem(){
		item.clear ();
	}

	protected void releasePet(){
		if (null != pet) {
			ObjectPool.Release(pet.gameObject);
			pet = null;
		}
	}

	/// <summary>
	/// An empty weapon slot becomes the Hand weapon with a fresh slot. The prefab is obtained under
	/// weaponBone first so EquippedWeapon can find it, and melee weapons are then moved into the
	/// melee slot with a reset transform.
	/// </summary>
	protected virtual void onEquipWeapon(Item.Code weaponCode, ItemSlot data, bool resetValue = true){
		if (Item.Code.None == weaponCode) {
			weaponCode = Item.Code.Hand;
			data = new ItemSlot { Code = (int)weaponCode };
		}

		GameObject weapon = ObjectPool.Obtain(ItemExtension.GetData(weaponCode).PrefabName, weaponBone);
		weapon.transform.localScale = Vector3.one;

		EquippedWeapon.Owner = this;
		EquippedWeapon.linkData(data);
		bool melee = ItemExtension.IsMeleeWeapon(ItemExtension.GetData(weaponCode).Type);

		if(melee) {
			createMeleeSlot();
			weapon.transform.SetParent(meleeSlot);
			weapon.transform.localEulerAngles = Vector3.zero;
			weapon.transform.localScale = Vector3.one;
			weapon.transform.localPosition = Vector3.zero;
		} 

		if(resetValue){
			EquippedWeapon.Durability = EquippedWeapon.MaxDurability;
		}
	}

	/// <summary>
	/// Call order matters: data, class and species must be set before skills and items load, since
	/// MaxHP and MaxMP read all of them before HP and MP are refilled. The old weapon is released
	/// before the new one is obtained, and the pet is rebuilt from the Pet slot's level values.
	/// </summary>
	public void linkData(CharacterData data, bool resetValues = true){
		this.data = data;
		_cachedClass = (Unit.Class)data.Class;
		_cachedSpecies = (Unit.Species)data.Species;

		skill.loadSkillData(data, resetValues);
		item.clear ();
		item.setData (data);

		if (resetValues) {
			data.HP = MaxHP;
			HP = MaxHP;
			data.MP = MaxMP;
			MP = MaxMP;
		}

		if (null != EquippedWeapon) {
			ObjectPool.Release(EquippedWeapon.gameObject);
		}

		ItemSlot weaponSlot = data.getSlot ((int)Item.Slot.Weapon);
		if (null != weaponSlot) {
			Item.Code weaponCode = (Item.Code)weaponSlot.Code;
			onEquipWeapon (weaponCode, weaponSlot, resetValues);
		}

		releasePet ();
		ItemSlot petSlot = data.getSlot ((int)Item.Slot.Pet);
		Item.Code petCode = (Item.Code)petSlot.Code;
		if (Item.Code.None != petCode) {
			pet = ObjectPool.Obtain ("Pet").GetComponent<Pet> ().set (petCode, transform);
			pet.PickUpRange = ItemExtension.GetData (petCode) [petSlot.Level, Option.PickUpRange];
			pet.PickUpGold = ItemExtension.GetData (petCode) [petSlot.Level, Option.PickUpGold];
			pet.AttackSpeed = ItemExtension.GetData (petCode) [petSlot.Level, Option.AttackSpeed];
		} 

		skin.Species = (Unit.Species)data.Species;
		skin.Class = (Unit.Class)data.Class;
		
		onLinkData (data, resetValues);
	}

	protected virtual void onLinkData(CharacterData data, bool reset){}

	public CharacterData getData(){
		return data;
	}
}
