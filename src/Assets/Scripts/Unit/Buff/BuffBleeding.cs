/// <summary>
/// Every 0.1 s, removes a tenth of value from the target's HP, which comes to value per second. A
/// tick that would reach zero leaves HP at 1 instead. When MathUtil.Chance(10f) succeeds, it spawns
/// a pooled blood effect half a unit above the target.
/// </summary>
public class BuffBleeding : BuffBase {

    public BuffBleeding() {
    }

    protected override void onStart() {
        base.onStart();
        tickTime = 0.1f;
    }

    protected override void onComplete() {
        base.onComplete();
    }

    protected override void onUpdateTick() {
        base.onUpdateTick();
        float damage = value * 0.1f;
        if (damage < target.HP) {
            target.HP -= damage;
        } else {
            target.HP = 1f;
        }
        if (MathUtil.Chance(10f)) {
            UnityEngine.Vector3 position = target.transform.position;
            position.y += 0.5f;
            ObjectPool.Obtain("BleedingEffect", null).transform.position = position;
        }
    }
}
