/*
 * Trigger collider that reports each monster unit it touches at most once per enabled period, and
 * only if a callback is set. Only the armor, head or body layers count. The unit, the collider and
 * this object's position go to the callback, and the unit is remembered until OnDisable clears the
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlameShotCollider : MonoBehaviour {

    private List<Unit> collidedList = new List<Unit>();

    public System.Action<Unit, Collider2D, Vector3> OnTriggerEnter2DCallBack;
	public FlameShotCollider() {
	}
    private void OnDisable() {
        collidedList.Clear();
    }

    private void OnEnable() {
        // Enabling snaps the collider back to its parent's origin before the effect moves it
        // again.
        transform.localPosition = Vector3.zero;
    }


    void OnTriggerEnter2D(Collider2D other) {
        if(OnTriggerEnter2DCallBack != null) {
            if(other.gameObject.layer == Layer.MonsterArmor || other.gameObject.layer == Layer.MonsterHead || other.gameObject.layer == Layer.MonsterBody) {
                Unit u = UnitExtension.GetUnitComponent(other);
                if(collidedList.Find(x => x == u) == null) {
                    OnTriggerEnter2DCallBack(u, other, transform.position);
                    this.collidedList.Add(u);
                }
                
            }
        }
    }
}
