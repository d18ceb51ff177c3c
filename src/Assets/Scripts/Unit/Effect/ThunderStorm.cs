/// <summary>
/// Lightning skill: setting the owner passes storm to MagicCircle.Spell, and storm later receives a
/// position, moves there, replays the effect and runs coPlay. coPlay builds one damage from the
/// owner's lightning DPS times the Damage option, so the owner must be a PlayerBase. For HitCount
/// strikes, spaced 0.05 s before and 0.1 s after each, it damages every overlapping monster unit in
/// a random direction. It returns to the pool 1.5 s later; HitCount 3 lasts about 0.45 + 1.5 s.
/// </summary>
public class ThunderStorm : ActiveSkill {
    public Effect effect;
    private UnityEngine.BoxCollider2D collider2D;
    private System.Collections.Generic.List<Unit> hitList = new System.Collections.Generic.List<Unit>();

    public ThunderStorm() {
    }
    private void Awake() {
        // The effect is kept from auto-releasing so that it stays for the whole strike sequence
        // and can be reset for the next use.
        effect.IsAutoRelease = false;
        collider2D = base.GetComponent<UnityEngine.BoxCollider2D>();
    }
    protected override void onSetOwner(Unit owner) {
        base.onSetOwner(owner);
        MagicCircle.Spell(storm);
    }

    private void storm(UnityEngine.Vector3 pos) {
        base.transform.position = pos;
        effect.reset();
        effect.show();
        base.StartCoroutine("coPlay");
    }

    private System.Collections.IEnumerator coPlay() {
        Audio.Play("ThunderStorm", 0f);
        Damage damage = default(Damage);
        damage.value = (Owner as PlayerBase).DPSElement(Element.Lightning) * Get(Option.Damage);
        damage.attacker = Owner;
        damage.element = Element.Lightning;
        int i = 0;
        while (i < Get(Option.HitCount)) {
            yield return new UnityEngine.WaitForSeconds(0.05f);
            // Cleared per strike, so a unit with several overlapping colliders is hit once per
            // strike but again on each later strike.
            hitList.Clear();
            UnityEngine.RaycastHit2D[] hits = Extensions.CastAll(collider2D, Layer.MonsterMasks);
            if (hits != null) {
                for (int j = 0; j < hits.Length; j++) {
                    Unit monsterUnit = UnitExtension.GetUnitComponent(hits[j].collider);
                    if (hitList.Find(x => x == monsterUnit) == null) {
                        hitList.Add(monsterUnit);
                        damage.collider = hits[j].collider;
                        damage.hitPoint = hits[j].point;
                        damage.direction = new UnityEngine.Vector2(MathUtil.random(-1f, 1f), MathUtil.random(-1f, 1f)).normalized;
                        onHitMonster(monsterUnit, damage);
                    }
                }
            }
            yield return new UnityEngine.WaitForSeconds(0.1f);
            i++;
        }
        yield return new UnityEngine.WaitForSeconds(1.5f);
        ObjectPool.Release(gameObject);
    }
    private void onHitMonster(Unit unit, Damage damage) {
        unit.takeDamage(damage);
    }
}
