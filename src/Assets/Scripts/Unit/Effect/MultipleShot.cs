public class MultipleShot : ActiveSkill
{
    protected override void onSetOwner(Unit owner)
    {
        base.onSetOwner(owner);
        this.play();
    }

    public override void play()
    {
        base.play();
        // the bow hits with its own damage (Bow.applyVelocityToArrow)
        (Owner as PlayerArcher).multipleShot((int) Get(Option.Arrows), null);
        ObjectPool.Release(gameObject);
    }
}
