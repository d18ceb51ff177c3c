using UnityEngine;

// One hit: who hit, how hard, where and how.
public struct Damage
{
	public Unit attacker;
	public float value;
	public Collider2D collider;
	public bool isCritical;
	public Vector2 hitPoint;
	public Vector2 direction;
	public Element element;
	public float knockBackPercent;
	public bool networkDamage;
}
