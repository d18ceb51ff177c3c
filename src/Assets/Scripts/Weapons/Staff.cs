/*
 * Fires one pooled magic ball per attack: readyFire obtains it and places it at the aim point, and
 * fire sets it moving, so fire needs a prior readyFire.
 */
using UnityEngine;


public class Staff : WeaponBase {
	
	public string magicName;

	private	MagicBall magicBall;

	public override bool IsDirectAttack {
		get { return true; }
	}
	
	public virtual void readyFire()
	{
		LeftDelay = AttackSpeed / (1 + Owner.skill[Skill.Code.AttackSpeed].TotalValue);
		magicBall = ObjectPool.Obtain(magicName).GetComponent<MagicBall>();

		// The ball starts asleep when the player is not moving horizontally.
		if (Player.rigidbody2D.velocity.x == 0) {
			magicBall.Sleep = true;
		} else {
			magicBall.Sleep = false;
		}

		var velocity = EffectInfo.Get(magicBall, Option.Velocity, 8);
		magicBall.velocity = Direction * velocity;		
		magicBall.OnHitMonster = onHitMonster;
		magicBall.Weapon = this;
		magicBall.Owner = Player;
		magicBall.show(AimTransform.position);
	}
	public virtual void fire() {
		magicBall.move();
	}
	
	protected override void onHitMonster (Unit unit, Damage damage)
	{
		base.onHitMonster (unit, damage);
		damage.attacker = Owner;

		// A damage value of zero falls back to the player's own damage.
		if(damage.value == 0) {
			damage.value = Player.Damage;
		}
		unit.takeDamage (damage);
	}
}
