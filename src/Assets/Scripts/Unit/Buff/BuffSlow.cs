public class BuffSlow : BuffBase {
    private float originSpeed;

    public BuffSlow() {
    }

    protected override void onStart() {
        base.onStart();
        originSpeed = target.rigidbody2D.velocity.x;
    }

    protected override void onComplete() {
        base.onComplete();
        target.rigidbody2D.velocity = new UnityEngine.Vector2(originSpeed, target.rigidbody2D.velocity.y);
    }

    protected override void onUpdate() {
        if (target.rigidbody2D.velocity.x < 0f) {
            target.rigidbody2D.velocity = new UnityEngine.Vector2(-(UnityEngine.Mathf.Abs(originSpeed) * (1f - this[Option.Slow])), target.rigidbody2D.velocity.y);
        } else {
            target.rigidbody2D.velocity = new UnityEngine.Vector2(UnityEngine.Mathf.Abs(originSpeed) * (1f - this[Option.Slow]), target.rigidbody2D.velocity.y);
        }
    }
}
