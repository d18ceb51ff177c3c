public class MagicArmor : ActiveSkill
{
    protected override void onSetOwner(Unit owner)
    {
        base.onSetOwner(owner);
        owner.buff.add(Buff.MagicArmor, Get(Option.Defense), Get(Option.Duration));
        ObjectPool.Release(gameObject);
    }
}
