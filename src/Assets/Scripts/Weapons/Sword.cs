/*
 * Deals melee damage through a child trigger collider that hit switches on for one physics step,
 * striking each monster at most once per swing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Sword : WeaponBase {

	Collider2D hitCollider;

	List<Monster> hitList = new List<Monster>();

	protected override void Awake()
	{
		base.Awake();
		hitCollider = base.transform.FindInChildren<Collider2D>();
		hitCollider.enabled= false;
	}
	
	IEnumerator coDisableCollider ()
	{
		yield return new WaitForFixedUpdate();
		EnableCollider = false;
	}
	
	public void ready()
	{
		// Called for each swing, so monsters struck in the previous swing can be hit again.
		hitList.Clear ();
	}

	public void hit()
	{
		hitCollider.enabled = true;

		// Restarting the coroutine means a repeated hit before the next fixed update still keeps
		// the collider on for a full step.
		StopCoroutine ("coDisableCollider");
		StartCoroutine ("coDisableCollider");
	}

	public bool EnableCollider {
		get { return hitCollider.enabled; }
		set { hitCollider.enabled = value; }
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		var enemy = other.GetComponentInParent<Monster>();

		if(enemy != null && hitList.Find(delegate(Monster x) {
			return x == enemy;
		}) == null) {
			hitList.Add(enemy);
			// Damage is always 1, regardless of the owner's stats.
			enemy.takeDamage(new Damage{ value = 1, collider = other, attacker=Owner});
		}
	}
}
