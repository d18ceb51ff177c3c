public class PowerShot : ActiveSkill
{
    protected override void onSetOwner(Unit owner)
    {
        base.onSetOwner(owner);
        this.play();
    }

    public override void play()
    {
        base.play();
        (Owner as PlayerArcher).forceShot(arrow => { }, true, "PowerArrow");
        ObjectPool.Release(gameObject);
    }
}
