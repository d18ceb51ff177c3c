/// <summary>
/// Auto-released blood particles that release themselves early while playing once they drop to y −2
/// or their followed object becomes inactive.
/// </summary>
public class BloodFountain : Effect {
    public BloodFountain() {
    }

    protected override void Update() {
        base.Update();
        if (IsAutoRelease && particle != null && particle.isPlaying && (transform.position.y <= -2f || (_follow != null && !_follow.gameObject.activeSelf || _follow != null && !_follow.gameObject.activeInHierarchy))) {
            base.release();
        }
    }
}
