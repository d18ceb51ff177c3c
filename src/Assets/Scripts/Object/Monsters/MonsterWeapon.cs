/*
 * Weapon hitbox that follows a Spine bone and damages players it touches. In the editor it
 * configures its Rigidbody2D and layer and finds its owning Monster.
 */
using UnityEngine;
using Spine.Unity;

[ExecuteInEditMode]
[RequireComponent(typeof(BoneFollower))]
[RequireComponent(typeof(BoundingBoxFollower))]
[RequireComponent(typeof(Rigidbody2D))]
public class MonsterWeapon : MonoBehaviour
{
    public Monster owner;

    private Transform transform;
    protected BoneFollower follower;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        follower = GetComponent<BoneFollower>();
    }

    private void Update()
    {
        if (!Application.isPlaying)
        {
            if (transform != null)
            {
                GetComponent<Rigidbody2D>().isKinematic = false;
                GetComponent<Rigidbody2D>().fixedAngle = true;
                GetComponent<Rigidbody2D>().gravityScale = 0;
                gameObject.layer = Layer.MonsterWeapon;
                if (owner == null)
                    owner = transform.GetComponentInParent<Monster>();
            }
        }
    }

    /// <summary>
    /// Copies the bone's world scale so the bounding-box collider scales with the animated weapon.
    /// </summary>
    private void LateUpdate()
    {
        if (transform != null)
            transform.localScale = new Vector3(follower.bone.WorldScaleX, follower.bone.WorldScaleY, 1f);
    }

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        var player = other.GetComponentInParent<PlayerBase>();
        // A hit counts only while the owner is alive. Damage is owner.Damage times WeaponDamage,
        // so 10 and 1.5 give 15, and during a dash, when Damage already includes WeaponDamage,
        // 22.5.
        if (player != null && 0 < owner.HP)
        {
            Damage damage = new Damage();
            damage.attacker = owner;
            damage.collider = other;
            damage.value = owner.Damage * owner.WeaponDamage;
            player.takeDamage(damage);
        }
    }
}
