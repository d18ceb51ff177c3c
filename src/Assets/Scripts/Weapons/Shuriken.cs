/*
 * Prepares pooled shuriken projectiles on the player, then releases them in a short staggered
 * burst where each one spins or flies point-first depending on its item code. readyFire sets the
 * cooldown and fills shurikenList. fire runs coFire, which launches each queued shuriken through
 * applyVelocityToArrow and then empties the list. Launched shurikens report their hits to
 * onHitMonster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Shuriken : WeaponBase {

	public tk2dSprite shurikenSprite;

	public EncFloat PlayersDamage;

	private List<ShurikenObject> shurikenList = new List<ShurikenObject>();

	/// <summary>
	/// Item codes that fly pointed along their velocity instead of spinning.
	/// </summary>
	private static Item.Code[] NotSpinList = new Item.Code[]
	{
		Item.Code.ThrowingKnife,
		Item.Code.ThrowingKnife_U,
		Item.Code.Icicle
	};

	public override bool IsDirectAttack {
		get { return true; }
	}

	public void readyFire ()
	{
		// For example, AttackSpeed 1 with bonuses of 0.2 and 0.3 gives a cooldown of 1 / 1.5 ≈
		// 0.67.
		LeftDelay = AttackSpeed / (1 + Owner.skill[Skill.Code.AttackSpeed].TotalValue + Owner.buff[Option.AttackSpeedPercent]);

		const int maxShurikenCount = 2;
		// Integer division happens first, so xOffset is 1/3 and yOffset is -1/5f = -0.2; the first
		// shuriken sits at y -0.2 and the second lands within ±0.3 of it.
		const float xOffset = maxShurikenCount / 2 / 3f;
		const float yOffset = -maxShurikenCount / 2 / 5f;

		for(int i = 0; i < maxShurikenCount; i++) {
			var shurikenObject = generateShurikenObject();
			shurikenObject.transform.localPosition = new Vector3(0, yOffset + xOffset * i * MathUtil.random(-0.9f, 0.9f));
			shurikenList.Add(shurikenObject);
			shurikenObject.transform.SetParent(Player.transform);
			// Stops any tween tagged with this pooled object, such as a looping spin left over
			// from its last flight.
			DOTween.Kill(shurikenObject.gameObject, false);
		}

		// A FinalAttack proc adds a third shuriken, which stays under the weapon bone.
		if(MathUtil.Chance(Player.skill[Skill.Code.FinalAttack].TotalValue * 100)) {
			shurikenList.Add(generateShurikenObject());
		}
	}

	private ShurikenObject generateShurikenObject()
	{
		var shurikenObject = ObjectPool.Obtain("ShurikenObject").GetComponent<ShurikenObject>();
		
		shurikenObject.transform.SetParent(Player.weaponBone);
		shurikenObject.transform.localEulerAngles = Vector2.zero;
		shurikenObject.transform.localPosition  = Vector3.zero;
		
		shurikenObject.setSprite(Code.ToString());
		shurikenObject.Sleep = true;
		shurikenObject.velocity = Direction * 15;
		
		shurikenObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		
		shurikenObject.CollisionEnable = false;
		
		shurikenObject.shurikenSprite.Disable();
		
		return shurikenObject;
	}

	public void fire()
	{
		StartCoroutine("coFire");
	}
	
	private IEnumerator coFire ()
	{
		for (int i = 0; i < shurikenList.Count; i++) {
			// The third shuriken waits an extra 0.05s on top of the second's gap, so it leaves
			// 0.1s after the second.
			if (i == 2) {
				yield return new WaitForSeconds (.05f);
			}

			if (i < shurikenList.Count) {
				applyVelocityToArrow (shurikenList[i]);

				if (i + 1 < shurikenList.Count) {
					yield return new WaitForSeconds(.05f);
				}
			}
		}
		
		shurikenList.Clear();
	}
	
	private void applyVelocityToArrow (ShurikenObject shuriken)
	{
		shuriken.move();
		shuriken.Sleep = false;

		shuriken.transform.SetParent(AimTransform);

		shuriken.shurikenSprite.Enable();
		shuriken.transform.localEulerAngles = Vector2.zero;

		if (canSpin (code)) {
			Vector3 rotation = shuriken.transform.localEulerAngles;
			// The spin direction follows the player's facing, and SetLoops(-1) repeats it until it
			// is killed by id.
			rotation.z = 360 * (Player.Direction.x < 0 ? -1 : 1);
			shuriken.transform.DORotate (rotation, .25f).SetLoops (-1).SetId (shuriken.gameObject);

			shuriken.shurikenSprite.transform.SetRotationZ(0);
			shuriken.isLookAtVelocity = false;
		} else {
			shuriken.shurikenSprite.transform.SetRotationZ (90);
			shuriken.isLookAtVelocity = true;
		}

		shuriken.OnHitMonster = onHitMonster;
		shuriken.transform.SetParent(null);
		shuriken.transform.localScale = Vector3.one;
		shuriken.CollisionEnable = true;
	}

	protected override void onHitMonster (Unit unit, Damage damage)
	{
		base.onHitMonster (unit, damage);
		// The damage value is replaced by PlayersDamage, whatever the projectile carried.
		damage.value = PlayersDamage;
		damage.attacker = Player;

		if (1 <= Player.skill [Skill.Code.Bleeding].Level) {
			unit.buff.add(Buff.Bleeding, PlayersDamage * Player.skill[Skill.Code.Bleeding].TotalValue, 3);
		}
		
		if (HasOption(Option.Slow)) {
			unit.buff.add(Buff.Slow, 3f).setOption(Option.Slow, GetOptionValue(Option.Slow));
		}

		unit.takeDamage (damage);
		Audio.Play ("ShurikenHit");
	}

	public void setShuriken (Item.Code code)
	{
		this.code = code;
		shurikenSprite.SetSprite (code.ToString ());
	}

	protected bool canSpin (Item.Code code)
	{
		for (int i = 0; i < NotSpinList.Length; i++) {
			if (NotSpinList [i] == code) {
				return false;
			}
		}
		return true;
	}
}
