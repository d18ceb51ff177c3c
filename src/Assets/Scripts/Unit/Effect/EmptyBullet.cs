/*
 * Spent casing thrown out of a gun. show places it, spins it 180 to 720 degrees either way, and
 * throws it with a small random x velocity and an upward y velocity. On landing, onGround gives it
 * a small bounce, fades the sprite over 0.2 s, plays a sound and returns it to the pool. Every
 * tween uses the object as its id, so the pause listeners and OnDisable can pause, play or kill
 * them together.
 */
using DG.Tweening;
using UnityEngine;

public class EmptyBullet : FieldItemPhysics, IPoolItem {
    public tk2dSprite sprite;
    public EmptyBullet() {
    }
    protected override void Awake() {
        base.Awake();
        // Running the reset in Awake as well gives a freshly created instance the same starting
        // state as a reused one.
        AwakePoolItem();
    }
    public void AwakePoolItem() {
        Extensions.SetAlpha(sprite, 1f);
        sprite.transform.localPosition = Vector3.zero;
        _isGround = false;
        this.UseGravity = true;
        this.EnableRigidBody = true;
        DOTween.Kill(gameObject, false);
        GameMap.RegisterPauseListener(onPause, onResume);
    }
    public void OnReleasePoolItem() {
    }
    private void OnDisable() {
        DOTween.Kill(gameObject, false);
    }
    private void onPause() {
        DOTween.Pause(gameObject);
    }
    private void onResume() {
        DOTween.Play(gameObject);
    }

    public void show(Vector3 position) {
        transform.position = position;
        Vector3 rotation = transform.localEulerAngles;
        rotation.z = MathUtil.random(180, 720) * (MathUtil.Chance(50f) ? 1 : -1);
        transform.DORotate(rotation, MathUtil.random(0.5f, 1f), RotateMode.Fast).SetEase(Ease.OutCirc).SetId(this.gameObject);
        this.velocityX = MathUtil.random(-0.5f, 0.5f);
        this.velocityY = MathUtil.random(2f, 5f);
        sprite.SetAlpha(1f);
    }
    public override void onGround() {
        base.onGround();
        this.velocityY = MathUtil.random(0.5f, 1f);
        DOTween.To(delegate(float value)
        {
            sprite.SetAlpha(value);
        }, 1f, 0f, 0.2f).SetEase(Ease.OutCirc).OnComplete(delegate
        {
           // Returning to the pool here, after the fade, makes the fade length the casing's
           // remaining lifetime.
           ObjectPool.Release(this.gameObject);
        }).SetId(this.gameObject);
        Audio.Play("EmptyBullet");
    }
}
