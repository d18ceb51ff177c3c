/*
 * Flame particle effect that drags a trigger collider along with its first live particle.
 * AwakePoolItem wires the collider's callback to OnFlameHit. onShow starts coUpdate, which moves
 * the collider's rigidbody every frame. OnFlameHit forwards the unit with a distance-based percent
 * to OnHitMonster.
 */
using System;
using System.Collections;
using UnityEngine;

public class FlameShotEffect : Effect {

    public System.Action<Unit, Collider2D, float> OnHitMonster;

    public FlameShotCollider flameShotCollider;
    private Rigidbody2D flameBody;

	public FlameShotEffect() {
	}
    public override void AwakePoolItem() {
        base.AwakePoolItem();
        if(this.flameBody == null) {
            this.flameBody = this.flameShotCollider.GetComponent<Rigidbody2D>();
        }

        flameShotCollider.OnTriggerEnter2DCallBack = OnFlameHit;
    }
    protected override void onShow() {
		this.transform.localScale = Vector3.one;
		base.onShow();
		base.StartCoroutine("coUpdate");
	}

	private IEnumerator coUpdate() {
        int particleCount = 0;
        ParticleSystem.Particle[] fires = new ParticleSystem.Particle[1];
        while (true) {
            particleCount = this.particle.GetParticles(fires);
            if (particleCount != 0) {
                this.flameBody.position = fires[0].position;
            }
            yield return null;
        }
    }

    private void OnFlameHit(Unit unit, Collider2D other, Vector3 position) {
        float damageScale = 1f;
        float length = Vector3.Distance(position, transform.position);
        // Full damage up to 2.5 units, then linear falloff to 80% at 3 and to 20% at 5. For
        // example, length 4 gives 0.8 − 0.6 × (1 − 0.5) = 0.5, passed on as 50.
        if(length <= 2.5f) {
            damageScale = 1f;
        } else if(length <= 3f) {            
            damageScale = 1f - 0.2f * (1f - ((3f-length) / 0.5f));
        } else {
            damageScale = 0.8f - 0.6f * (1f - ((5f - length) / 2f));
        }
        OnHitMonster(unit, other, damageScale * 100f);
    }
}
