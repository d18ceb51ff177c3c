/*
 * Hitbox carried on the pet's Weapon bone. It copies the bone's world scale each frame and, on
 * trigger contact, deals one hit per attack swing in the player's name. In the editor it also sets
 * up its Rigidbody2D and layer and finds its owning Pet.
 */
using UnityEngine;


[ExecuteInEditMode, RequireComponent(typeof(BoneFollower), typeof(BoundingBoxFollower), typeof(Rigidbody2D))]
public class PetWeapon : MonoBehaviour
{
    public Pet owner;
    new Transform transform;

    public BoneFollower follower;
    public BoundingBoxFollower boxFollower;
    
    [HideInInspector]
    public bool hitedMonster;

	void Awake ()
	{
        transform = GetComponent<Transform>();
        follower = GetComponent<BoneFollower>();
        boxFollower = GetComponent<BoundingBoxFollower>();
	}

    void Update ()
    {
        // Runs only in the editor, through ExecuteInEditMode, to configure the body and layer.
        if(Application.isPlaying == false && transform != null)
        {
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().fixedAngle = true;
            GetComponent<Rigidbody2D>().gravityScale = 0f;

            gameObject.layer = Layer.MonsterWeapon;
            
            if(owner == null)
            {
                owner = transform.GetComponentInParent<Pet>();
            }
        }
    }

    void LateUpdate ()
    {
        if(transform != null && follower.bone != null)
        {
            // Copying the bone's world scale lets the hitbox flip and scale with the bone.
            transform.localScale = new Vector3(follower.bone.WorldScaleX, follower.bone.WorldScaleY, 1f);
        }
    }

    protected virtual void OnTriggerEnter2D (Collider2D other)
    {
        if(hitedMonster) return;

        var hitMonster = other.GetUnitComponent();
        if(hitMonster != null && GameMap.Player.HP > 0)
        {
            Damage hitDamage = new Damage();
			// The player is credited as attacker; damage is the player's DPS times the pet's
			// PetDamage stat, so 100 × 0.5 = 50.
			hitDamage.attacker = GameMap.Player;
			hitDamage.collider = other;
			hitDamage.value = GameMap.Player.DPS * owner[Option.PetDamage];
			hitMonster.takeDamage(hitDamage);

            hitedMonster = true;
        }
    }
}
