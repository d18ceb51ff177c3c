/// <summary>
/// onStart records the target's x velocity. Each physics step, a moving target's x speed is set to
/// that recorded magnitude times (1 − Slow option), keeping its current direction: original 4 with
/// Slow 0.3 gives 2.8. On expiry the full recorded magnitude is restored in the current direction,
/// or x becomes 0 if the target is stopped.
/// </summary>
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
        target.rigidbody2D.velocity = new UnityEngine.Vector2(target.rigidbody2D.velocity.x < 0f ? -UnityEngine.Mathf.Abs(originSpeed) : 0f < target.rigidbody2D.velocity.x ? UnityEngine.Mathf.Abs(originSpeed) : 0f, target.rigidbody2D.velocity.y);
    }

    protected override void onUpdate() {
        if (target.rigidbody2D.velocity.x < 0f) {
            target.rigidbody2D.velocity = new UnityEngine.Vector2(-(UnityEngine.Mathf.Abs(originSpeed) * (1f - this[Option.Slow])), target.rigidbody2D.velocity.y);
        } else if (0f < target.rigidbody2D.velocity.x) {
            target.rigidbody2D.velocity = new UnityEngine.Vector2(UnityEngine.Mathf.Abs(originSpeed) * (1f - this[Option.Slow]), target.rigidbody2D.velocity.y);
        }
    }
}
