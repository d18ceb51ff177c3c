using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// An effect that flies: moved by its velocity (and gravity) each fixed step, hits monsters and platforms
// through Physics2D, explodes, and is released a second after it leaves the screen.
public class PhysicsEffect : Effect
{
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);

    public Vector3 velocity;
    public bool Sleep;
    public bool CollisionEnable = true;
    public Action<Unit, Damage> OnHitMonster;
    public Effect explosionEffect;
    public bool canExplosion;
    public bool useGravity;
    public bool isLookAtVelocity;

    protected bool moving;
    protected Collider2D collider2D;
    protected tk2dBaseSprite sprite;
    protected Element element;
    protected float time;
    protected float screenOutTime;
    protected Dictionary<Unit, float> hitList = new Dictionary<Unit, float>();

    protected override void Awake()
    {
        base.Awake();
        collider2D = GetComponent<Collider2D>();
        sprite = GetComponentInChildren<tk2dBaseSprite>(true);
    }

    // Taken from the pool it is ready to fly (Sleep holds it, as the bow and the staff do until they fire); it stops where it sticks.
    public override void AwakePoolItem()
    {
        base.AwakePoolItem();
        moving = true;
    }

    public override void reset()
    {
        base.reset();
        hitList.Clear();
        time = screenOutTime = 0;
    }

    protected virtual void FixedUpdate()
    {
        if (Sleep || !moving || GameMap.Pause)
            return;

        time += Time.fixedDeltaTime;
        if (useGravity)
            velocity += gravity * Time.fixedDeltaTime;
        transform.position += velocity * Time.fixedDeltaTime;
        if (isLookAtVelocity)
            transform.LookAtDirection2D(velocity);

        if (CollisionEnable)
            updateCollision();

        screenOutTime += Time.fixedDeltaTime;
        if (1f <= screenOutTime && IsAutoRelease)
        {
            var screen = Camera.main.WorldToScreenPoint(transform.position);
            if (screen.x < -100f || Screen.width + 100 < screen.x || screen.y < -100f || Screen.height + 100 < screen.y)
                release();
        }
    }

    protected virtual void updateCollision()
    {
        if (collider2D == null)
            return;
        var hit = collider2D.Cast(Layer.MonsterPlatformMasks);
        if (hit.collider != null && !isHit(hit.collider))
            OnCollision(hit.collider, hit.point);
    }

    // it sticks to what it hits (callers that fly on detach it again)
    protected virtual void OnCollision(Collider2D collider, Vector3 point)
    {
        transform.SetParent(collider.transform);
        var unit = collider.gameObject.layer == Layer.Platform ? null : collider.GetUnitComponent();
        if (unit != null)
        {
            hitList[unit] = Time.time;
            if (OnHitMonster != null)
            {
                var damage = new Damage();
                damage.collider = collider;
                damage.hitPoint = point;
                damage.direction = velocity.normalized;
                damage.element = element;
                OnHitMonster(unit, damage);
            }
        }

        if (canExplosion)
            onExplosion();
    }

    protected virtual void onExplosion()
    {
    }

    protected bool isHit(Collider2D collider)
    {
        var unit = collider.gameObject.layer == Layer.Platform ? null : collider.GetUnitComponent();
        return unit != null && hitList.ContainsKey(unit);
    }

    protected bool addHitList(Unit unit, float tick)
    {
        float last;
        if (unit == null || (hitList.TryGetValue(unit, out last) && Time.time - last < tick))
            return false;
        hitList[unit] = Time.time;
        return true;
    }

    protected virtual IEnumerator coAutoRelease()
    {
        yield return new WaitForSeconds(5);
        release();
    }
}
