/*
 * Shuriken-throwing player character. A throw happens when shurikens remain, the delay has
 * elapsed, and no attack or weapon tween is running; it uses one shuriken, plays a swing tween,
 * and starts a reload once the count reaches zero. Reload is a tween of a 2 s base time, shortened
 * by skill, that refills to MaxShurikenCount (10 plus the ShurikenBelt skill). onEquipWeapon
 * obtains the pooled shuriken object, onLinkData caches its component, and onDoSkill adds buffs
 * for the Haste and Invisible skills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PlayerThief : PlayerBase {

	Shuriken shuriken;

	[SerializeField] protected UIGauge reloadBar;
	
	bool _isReloading;

	public Transform shurikenSlot;

	float autoReloadingTime;
	float autoReloadingPercent;
	float currentReloadingPercent;
	int _reloadTweenID;
	List<ShurikenObject> shurikenList = new List<ShurikenObject>();
	
	#region Attack
	public override void attack(Vector2 direction, bool callOnAttack)
	{
		bool isAttack = false;
		if(0 < shuriken.Durability) {
			// Unlike the gunner, this also waits for the Attacking flag and any tween on the
			// weapon id, so the swing must finish before the next throw.
			if(shuriken.LeftDelay <= 0.0f && !state.Attacking && !DOTween.IsTweening(EquippedWeapon.gameObject)) {
				lookAtDirection(direction);
				if(state != null) {
					state.Attacking = true;
					onAttackStateEnter();
				}
				
				shuriken.readyFire();
				shuriken.PlayersDamage = Damage;
				// The throw fires 0.05 s later on an unscaled-time delayed call tagged with the
				// player GameObject.
				DOVirtual.DelayedCall(0.05f, () => {
					onFire();
				}, true).SetId(gameObject);

					if(MathUtil.Chance(50)) { swingMotion(); }
					else { swingMotion(); }
				
				Audio.Play("Shuriken");
				
				isAttack = true;
				
				EquippedWeapon.Durability -= 1;

				if(callOnAttack) {
					onAttackEvent(direction);
				}
				// Throwing interrupts a reload, but the durability check below starts a new one
				// when this throw used the last shuriken.
				cancelReload ();
			}
		} else {
			lookAtDirection(direction);
		}

		if(EquippedWeapon.Durability <= 0) {
			reload();
		}
		
		// When nothing was thrown and the player is not yet aiming, it enters aiming and faces the
		// direction.
		if(!isAttack && !state.Aiming) {
			if(state != null) { state.Aiming = true; }
			lookAtDirection(direction);
		}
	}

	private IEnumerator coFire() {
		shuriken.readyFire();
		shuriken.PlayersDamage = Damage;
		yield return new WaitForSeconds(0.05f);

		onFire();
	}

	private void onFire() {
		shuriken.fire();
	}

	protected override void onIdleStateEnter ()
	{
		base.onIdleStateEnter ();
		// Resets the weapon's rotation on idle so a swing does not leave it tilted.
		EquippedWeapon.transform.SetRotationZ (0);
	}

	private void swingMotion() {
		EquippedWeapon.transform.SetRotationZ(0);
		Vector3 originWeaponRotation = weaponBoneUtility.transform.localEulerAngles;
		Vector3 moveEnd = originWeaponRotation;
		// Swings 170° toward the facing side in 0.03 s, then back to the start over 0.2 s with
		// OutExpo. For example, z = 10 facing right goes to 180 and back to 10. Attacking clears
		// when the return tween ends.
		moveEnd.z += 170 * ((TopDirection == UnitPhysics.Left) ? -1 : 1);
		Vector3 moveStart = moveEnd;
		moveStart.z -= 170 * ((TopDirection == UnitPhysics.Left) ? -1 : 1);
		weaponBoneUtility.transform.DOLocalRotate(moveEnd, 0.03f).OnComplete(() => {
			Audio.Play("Staff");
			weaponBoneUtility.transform.DOLocalRotate(moveStart, 0.2f).SetEase(Ease.OutExpo).OnComplete(() => {
				if(state != null) { state.Attacking = false; }
			}).SetId(EquippedWeapon.gameObject);
		}).SetId(EquippedWeapon.gameObject);
	}
	
	private void zapMotion() {
		EquippedWeapon.transform.localPosition = ZapToPosition / 2.0f;
		EquippedWeapon.transform.SetRotationZ(85.0f);
		
		EquippedWeapon.transform.DOLocalMove(ZapFromPosition, 0.03f, false).OnComplete(() => {
			EquippedWeapon.transform.DOScaleY(1.0f, 0.2f).SetEase(Ease.InSine).SetId(EquippedWeapon.gameObject);
			EquippedWeapon.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 260.0f), 0.2f).SetEase(Ease.OutExpo).SetId(EquippedWeapon.gameObject);
			Audio.Play("Staff");
			EquippedWeapon.transform.DOLocalMove(ZapToPosition, 0.2f).SetEase(Ease.OutExpo).OnComplete(() => {
				if(state != null) { state.Attacking = false; }
				EquippedWeapon.transform.SetRotationZ(260.0f);
				EquippedWeapon.transform.localPosition = Vector3.zero;
				spineAnimation.LateUpdate();
			}).SetId(EquippedWeapon.gameObject);
		}).SetId(EquippedWeapon.gameObject);
	}

	static Vector3 ZapFromPosition = new Vector3(-0.104f, -0.054f, 0.0f);
	static Vector3 ZapToPosition = new Vector3(0.092f, 0.019f, 0.0f);
	#endregion

	#region Reload
	private void checkReload() {
		if(EquippedWeapon.Durability <= 0) {
			cancelReload();
			reload();
		}
	}

	public virtual void reload() {
		if(EquippedWeapon.Durability >= MaxShurikenCount) { return; }
		if(tweenReload == null || !tweenReload.IsPlaying()) {
			if(!_isReloading) {
				if(reloadBar == null) {
					reloadBar = ObjectPool.Obtain("UIGauge", transform).GetComponent<UIGauge>();
				}
				reloadBar.setColor(36, 221, 37, 255);
				
				Vector2 gaugePosition = hpGauge.transform.position;
				gaugePosition.y += hpGauge.Bounds.size.y * 1.1f;
				reloadBar.transform.position = gaugePosition;
				
				float time = 2f;
				time /= 1.0f + ReloadSpeed;
				// Shortens the time by the fraction already filled. For example, 2 s with skill 0
				// and progress 0.25 gives 1.5 s. cancelReload sets the progress back to zero.
				time -= (time * currentReloadingPercent);
				
				if(time <= 0) { time = 0.1f; }
				tweenReload = DOTween.To((value) => {
					// Tracks progress so a later reload can shorten its duration.
					currentReloadingPercent = value;
					if(reloadBar != null) { reloadBar.set(value); }
				}, 0.0f, 1.0f, time).OnComplete(() => {
					currentReloadingPercent = 0.0f;
					onCompleteReload();
				}).SetId(gameObject);
				
				onStartReload();
			}
		}
	}
	
	public void cancelReload() {
		if(tweenReload != null) {
			tweenReload.Kill();
		}

		this._reloadTweenID = 0;
		
		_isReloading = false;
		
		releaseReloadBar();

		currentReloadingPercent = 0.0f;
	}
	
	protected virtual void onStartReload() {
		Audio.Play("ReloadStart");
		_isReloading = true;
	}
	
	protected virtual void onCompleteReload() {
		Audio.Play("ReloadComplete");
		releaseReloadBar();
		// Refills to the skill-dependent maximum rather than the item's stored maximum.
		EquippedWeapon.Durability = MaxShurikenCount;
		_isReloading = false;
	}
	
	void releaseReloadBar() {
		if(reloadBar != null) {
			ObjectPool.Release(reloadBar.gameObject);
			reloadBar = null;
		}
	}

	protected float ReloadSpeed {
		get {
			return skill[Skill.Code.ReloadSpeed].TotalValue;
		}
	}
	#endregion

	protected override void onLinkData (CharacterData data, bool reset)
	{
		base.onLinkData (data, reset);

		if(shuriken == null || !EquippedWeapon.name.Equals(shuriken.name)) {
			shuriken = EquippedWeapon.GetComponent<Shuriken>();
		}

		if(reset) {
			var slot = data.getSlot((int)Item.Slot.SecondWeapon);
			if(slot != null && slot.Code != (int)Item.Code.None) {
				// On reset, the second slot is refilled to the full shuriken count.
				slot.Durability = MaxShurikenCount;
			}
		}
	}

	protected override void onEquipWeapon (Item.Code code, ItemSlot data, bool resetValue = true)
	{
		// None and Hand use the base handling; every other code uses the generic pooled Shuriken
		// prefab.
		if(code == Item.Code.None || code == Item.Code.Hand) {
			base.onEquipWeapon (code, data, resetValue);
			return;
		}
		
		var weapon = ObjectPool.Obtain("Shuriken", weaponBone);
		weapon.transform.localScale = Vector3.one;

		Shuriken shuriken = weapon.GetComponent<Shuriken>();
		shuriken.setShuriken(code);

		// Links the pooled shuriken to this slot's data and sets this player as its owner.
		shuriken.linkData(data);
		shuriken.Owner = this;

		if(resetValue) {
			data.Durability = MaxShurikenCount;
		}
		
		// Drops any reload for the old weapon. During play, checkReload then starts a reload if
		// the new weapon is empty.
		cancelReload();
		
		if(GameMap.IsPlaying && code != Item.Code.None && code != Item.Code.Hand) {
			checkReload();
		}
	}

	public int MaxShurikenCount {
		get {
			// For example, a ShurikenBelt total of 5.7 gives 15, because the skill value is
			// truncated to an integer.
			return 10 + (int)skill [Skill.Code.ShurikenBelt].TotalValue;
		}
	}

	protected override void onDoSkill (Skill.Code code, GameObject skillObject)
	{
		base.onDoSkill (code, skillObject);
		switch(code) {
		case Skill.Code.Haste:
			// The Haste buff's duration, speed, jump and attack-speed options are all taken from
			// the Haste skill's values.
			buff.add(Buff.Haste, skill[Skill.Code.Haste][Option.Duration])
				.setOption(Option.Speed, skill[Skill.Code.Haste][Option.Speed])
					.setOption(Option.Jump, skill[Skill.Code.Haste][Option.Jump])
					.setOption(Option.AttackSpeedPercent, skill[Skill.Code.Haste][Option.AttackSpeedPercent]);
			Audio.Play("Haste");
			break;
		case Skill.Code.Invisible:
			buff.add (Buff.Invisible, skill [Skill.Code.Invisible] [Option.Duration]);
			break;
		}
	}
}
