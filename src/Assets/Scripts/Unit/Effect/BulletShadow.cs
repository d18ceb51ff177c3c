/*
 * Draws a brief streak between two points. onParams places it at the first point, rotates it
 * toward the second and stretches its x scale to the distance between them. onShow fades the
 * sprite from 1 to 0 over 0.125 s and then releases the streak, and auto-release is turned off so
 * that the tween alone ends its life.
 */
using DG.Tweening;

public class BulletShadow : Effect {
    private tk2dBaseSprite sprite;
    private UnityEngine.Vector2 from;
    private UnityEngine.Vector2 to;

    public BulletShadow() {
    }
    protected override void onShow() {
        base.onShow();
        IsAutoRelease = false;
        sprite = base.GetComponent<tk2dBaseSprite>();
        DOTween.To(value => Extensions.SetAlpha(sprite, value), 1f, 0f, 0.125f).OnComplete(() => base.release()).SetId(gameObject);
    }

    protected override void onParams(params object[] objects) {
        if (objects.Length >= 2) {
            from = (UnityEngine.Vector3)objects[0];
            to = (UnityEngine.Vector3)objects[1];
            transform.position = from;
            UnityEngine.Vector2 direction = to - from;
            // 57.29578 converts the Atan2 result from radians to degrees.
            float angle = UnityEngine.Mathf.Atan2(direction.y, direction.x) * 57.29578f;
            transform.rotation = UnityEngine.Quaternion.AngleAxis(angle, UnityEngine.Vector3.forward);
        }
        float distance = UnityEngine.Vector2.Distance(from, to);
        transform.localScale = new UnityEngine.Vector3(distance, 1f, 0f);
    }
}
