/*
 * Gun-based player character. An attack fires the gun when bullets remain and its delay has
 * elapsed, and reloads when the gun is empty. A network attack replays a shot without ammo checks
 * or events. Each shot's recoil is a two-step tween on the weapon bone, tagged with the weapon
 * GameObject so cancelRebound can kill it and restore the bone. Reload runs a tween that fills a
 * pooled gauge above the HP bar and refills durability when it completes. A separate coroutine
 * refills the second weapon over time, and onLinkData refreshes the cached Gun and starts these
 * checks.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using System.Collections;
using System;

public class PlayerGunner : PlayerBase {
	
	/// <summary>
	/// Pooled gauge shown only while reloading; obtained lazily in reload and returned by
	/// releaseReloadBar.
	/// </summary>
	[SerializeField] protected UIGauge reloadBar;

	protected Gun gun;

	private bool _isReloading;
	/// <summary>
	/// The weapon bone's local rotation when the recoil began; it is restored when the recoil tween
	/// completes or is cancelled.
	/// </summary>
	private Vector3 weaponRotationBeforeRebound;
	
	#region Init

	public override void init () {
		base.init();

		// Clears auto-reload progress and any reload bar or reload flag left over from an earlier
		// use of this object.
		autoReloadingPercent = 0.0f;
		releaseReloadBar();
		_isReloading = false;
	}
	#endregion
	
	#region Attack

	public override void attack(Vector2 direction, bool callOnAttack = true)
	{
		base.attack (direction, callOnAttack);
		
		state.Aiming = true;
		
		// There are three outcomes: with bullets and no delay, it fires; with bullets but a
		// pending delay, it only turns, and only while moving; with no bullets, it turns and
		// reloads.
		if(0 < gun.LeftBullet) {
			if(gun.LeftDelay <= 0) {
				// Puts the bone back at its pre-recoil rotation before the new shot.
				cancelRebound();
				
				lookAtDirection(direction);
				
				// Firing interrupts any reload in progress.
				cancelReload();
				
				var fire = gun.fire();
				
				// camera shake
				if(GameMap.Current != null) {
					GameMap.Current.shake(0.02f, 0.025f);
				}
				
				if(state != null) {
					state.Attacking = true;
				}
				if(callOnAttack) {
					onAttackEvent(direction);
					// The network event carries the fire result's monster id and ray hit position,
					// so remote clients can replay the same hit.
					onAttackNetworkEvent(direction, fire.monsterID, fire.rayCastLocalPosition);
				}
			} else if(state.Moving) {
				lookAtDirection(direction);
			}
		} else {
			lookAtDirection(direction);
			reload();
		}
	}

	/// <summary>
	/// Replays a remote shot. It does not check bullets or delay and raises no events.
	/// </summary>
	public override void attackNetwork (Vector2 direction, int monsterID, Vector2 rayLocalPosition)
	{
		state.Aiming = true;

		cancelRebound();
		
		lookAtDirection(direction);
		
		cancelReload();
		
		gun.fire();
		
		// camera shake
		if(GameMap.Current != null) {
			GameMap.Current.shake(0.02f, 0.025f);
		}
		
		if(state != null) {
			state.Attacking = true;
		}
	}

	public override void rebound(float value)
	{
		base.rebound(value);
		
		// Recoil that starts while an earlier recoil is still running is scaled by a random factor
		// between 1.1 and 1.3.
		if(IsRebounding) {
			value *= MathUtil.random(1.1f, 1.3f);
		}
		
		// Angle = value × 30, halved while moving, with its sign taken from the facing direction.
		// For example, value 0.5 while standing and facing right gives 15°, or 7.5° while moving.
		// The clamp caps the result at ±25°, which is reached from value 0.83 up when standing.
		float toValue = value * 30.0f * (state.Moving ? 0.5f : 1.0f) * (TopDirection.x);
		toValue = Mathf.Clamp(toValue, -25.0f, 25.0f);
		
		weaponRotationBeforeRebound = weaponBone.localEulerAngles;
		// Rotates out in 0.033 s for a repeated recoil (0.05 s otherwise), then back to zero over
		// 0.1245 s with OutCirc. Both tweens use the weapon GameObject as their id so
		// cancelRebound can find them.
		DOTween.To(onUpdateTweenReboundRotation, 0.0f, toValue, IsRebounding ? 0.033f : 0.05f).
			OnComplete(() => {
				DOTween.To(onUpdateTweenReboundRotation, toValue, 0.0f, 0.1245f).
					OnComplete(onCompleteTweenReboundRotation).
						SetEase(Ease.OutCirc).
						SetId(EquippedWeapon.gameObject);
		}).SetId(EquippedWeapon.gameObject);
	}
	
	void onUpdateTweenReboundRotation(float value) {
		weaponBone.SetRotationZ(weaponRotationBeforeRebound.z + value);
	}

	void onCompleteTweenReboundRotation() {
		weaponBone.localEulerAngles = weaponRotationBeforeRebound;
		
		// Attacking is cleared only when the return tween ends, so the state stays attacking for
		// the whole recoil.
		state.Attacking = false;
	}
	
	public override void cancelRebound ()
	{
		if(DOTween.IsTweening(EquippedWeapon.gameObject)) {
			// Killing with complete = false skips the completion callback, so the rotation and the
			// attacking flag are restored by hand below.
			DOTween.Kill(EquippedWeapon.gameObject, false);
			
			weaponBone.localEulerAngles = weaponRotationBeforeRebound;
			
			state.Attacking = false;
		}
		
		base.cancelRebound();
	}
	#endregion
	
	#region AutoReload

	private float autoReloadingTime;
	private float autoReloadingPercent;

	public Action OnStartAutoReload;
	public Action<float> OnUpdateAutoReloading;
	public Action OnCompleteAutoReload;

	private IEnumerator coAutoReload() {
		if(OnStartAutoReload != null) { OnStartAutoReload(); }
		// Progress per second is (1 + AutoReload skill) / 20 of the full amount, so a refill takes
		// 20 / (1 + skill) seconds whatever the weapon's reload time. For example, skill 0 takes
		// 20 s and skill 1 takes 10 s.
		float penalty = 20.0f;
		while(true) {
			while(GameMap.Pause) yield return null;
			
			var secondWeapon = SecondWeapon;
			Item.Code code = (Item.Code)secondWeapon.Code;
			// While the second slot is empty, the loop keeps waiting without adding progress.
			if(code != Item.Code.None) { 
				
				float maxTime = code.GetData()[secondWeapon.Level, Option.ReloadSpeed];
				autoReloadingTime += (maxTime * Time.deltaTime) / (penalty / (1.0f + skill[Skill.Code.AutoReload].TotalValue));
				autoReloadingPercent = autoReloadingTime / maxTime;
				
				if(OnUpdateAutoReloading != null) { OnUpdateAutoReloading(autoReloadingPercent); }
				
				if(1f <= autoReloadingPercent) {
					if(OnCompleteAutoReload != null) { OnCompleteAutoReload(); }
					
					// Refills the second weapon to its level's bullet count and resets the
					// accumulated time before the coroutine ends.
					secondWeapon.Durability = (int)code.GetData()[secondWeapon.Level, Option.Bullets];
					
					autoReloadingTime = 0f;
					break;
				}
			}
			
			yield return null;
		}
	}
	#endregion
	#region Reload

	protected float ReloadSpeed {
		get {
			return skill[Skill.Code.ReloadSpeed].TotalValue;
		}
	}
	
	void checkReload() {
		var weaponCode = (Item.Code)SecondWeapon.Code;
		if(weaponCode != Item.Code.None && SecondWeapon.Durability < weaponCode.GetData()[SecondWeapon.Level, Option.Bullets]) {
			// Restarting by name keeps a single auto-reload running. autoReloadingTime is not
			// reset, so earlier progress carries over.
			StopCoroutine("coAutoReload");
			StartCoroutine("coAutoReload");
		}
		// An empty main weapon forces a fresh reload.
		if(MainWeapon.Durability <= 0) {
			cancelReload();
			reload();
		}
	}

	public virtual void reload() {
		if(gun.Durability >= gun.MaxDurability) { return; }
		
		// A new reload starts only when no reload tween is playing and the reloading flag is
		// clear.
		if(tweenReload == null || !tweenReload.IsPlaying()) {
			if(!_isReloading) {
				if(reloadBar == null) {
					reloadBar = ObjectPool.Obtain("UIGauge", transform).GetComponent<UIGauge>();
				}
				reloadBar.setColor(36, 221, 37, 255);
				
				Vector2 gaugePosition = hpGauge.transform.position;
				// Places the bar above the HP gauge, offset by 1.1 × the gauge's height.
				gaugePosition.y += hpGauge.Bounds.size.y * 1.1f;
				reloadBar.transform.position = gaugePosition;
				
				float time = EquippedWeapon.getValue(Option.ReloadSpeed, 0.0f);
				// The ReloadSpeed skill divides the weapon's reload time. For example, 2 s with
				// skill 0.5 becomes 1.33 s. A zero or negative result becomes 0.1 s.
				time /= 1.0f + ReloadSpeed;
				if(time <= 0) { time = 0.1f; }
				tweenReload = DOTween.To((value) => {
					if(reloadBar != null) { reloadBar.set(value); }
				}, 0.0f, 1.0f, time).OnComplete(() => {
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
		
		// Also clears the flag and bar when no tween exists, so it can be called at any time.
		_isReloading = false;
		
		releaseReloadBar();
	}

	protected virtual void onStartReload() {
		Audio.Play("ReloadStart");
		_isReloading = true;
	}
	
	protected virtual void onCompleteReload() {
		Audio.Play("ReloadComplete");
		releaseReloadBar();
		EquippedWeapon.Durability = EquippedWeapon.MaxDurability;
		_isReloading = false;
	}

	void releaseReloadBar() {
		if(reloadBar != null) {
			ObjectPool.Release(reloadBar.gameObject);
			reloadBar = null;
		}
	}

	#endregion

	public override void OnReleasePoolItem ()
	{
		base.OnReleasePoolItem ();
		// Returns the reload bar along with the player to the pool.
		releaseReloadBar();
	}

	public override bool trySwapWeapon ()
	{
		// Swaps only when the second slot holds an item: the second is dequipped, equipped into
		// the main slot, and the previous main item goes into the second slot. The data is then
		// relinked without reset.
		int main = (int)Item.Slot.Weapon;
		int second = (int)Item.Slot.SecondWeapon;
		
		if(Character.Current.getSlot(second).Code != (int)Item.Code.None) {
			var backup = Character.Current.dequip(second);
			var hand = Character.Current.equip(main, backup);
			Character.Current.equip(second, hand);

			// The second slot now holds a different item, so its auto-reload progress starts over.
			autoReloadingTime = 0.0f;
			
			cancelReload();
			
			GameMap.Player.linkData(Character.Current, false);
			return true;
		}
		
		return false;
	}

	protected override void onLinkData (CharacterData data, bool reset)
	{
		base.onLinkData (data, reset);

		// Fetches the Gun again only when the equipped weapon's name differs from the cached one.
		if(gun == null || !EquippedWeapon.name.Equals(gun.name)) {
			gun = EquippedWeapon.GetComponent<Gun>();
		}

		if(reset) {
			var secondWeapon = data.getSlot((int)Item.Slot.SecondWeapon);
			if(secondWeapon != null && secondWeapon.Code != (int)Item.Code.None) {
				// On reset, the second weapon is refilled to its level's bullet count.
				secondWeapon.Durability = (int)((Item.Code)secondWeapon.Code).GetData()[secondWeapon.Level, Option.Bullets];
			}
		}

		int currentWeaponCode = data.getSlot((int)Item.Slot.Weapon).Code;
		// Reload checks run only during play and for a real weapon, not None or Hand.
		if(GameMap.IsPlaying && currentWeaponCode != (int)Item.Code.None && currentWeaponCode != (int)Item.Code.Hand) {
			checkReload();
		}
	}

	public override float DPS {
		get {
			return Damage * (1.0f / AttackSpeedWithReload);
		}
	}

	/// <summary>
	/// Average seconds per shot including reload: (bullets × attack speed + reload time) / bullets.
	/// For example, 10 bullets at 0.2 s with a 2 s reload give 0.4 s, so DPS = Damage × 2.5.
	/// </summary>
	protected float AttackSpeedWithReload {
		get {
			float bullets = EquippedWeapon.getValue(Option.Bullets, 0.0f);
			float time = (bullets * EquippedWeapon.AttackSpeed) + 
				EquippedWeapon.getValue(Option.ReloadSpeed, 0.0f);

			return time / EquippedWeapon.getValue(Option.Bullets, 0.0f);
		}
	}
}
