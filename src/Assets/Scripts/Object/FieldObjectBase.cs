/*
 * Pooled physics object that routes trigger contacts by layer: any of the four monster layers
 * calls onTriggerMonster with the parent Monster, and the player layer calls onTriggerPlayer.
 * Other layers are ignored, and the hooks are empty for subclasses.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class FieldObjectBase : FieldItemPhysics, IPoolItem
{
	public virtual void AwakePoolItem()
	{
	}

	public virtual void OnReleasePoolItem()
	{
	}

	protected virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == Layer.MonsterArmor || other.gameObject.layer == Layer.MonsterBody || other.gameObject.layer == Layer.MonsterHead || other.gameObject.layer == Layer.MonsterWeapon)
			onTriggerMonster(other.GetComponentInParent<Monster>(), other);
		else if (other.gameObject.layer == Layer.Player)
			onTriggerPlayer(other.GetComponentInParent<PlayerBase>(), other);
	}

	protected virtual void onTriggerPlayer(PlayerBase player, Collider2D collider)
	{
	}

	protected virtual void onTriggerMonster(Monster monster, Collider2D collider)
	{
	}
}
