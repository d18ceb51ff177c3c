using UnityEngine;

public class BoneFollowerAttack : MonoBehaviour 
{

    private BoneFollower boneFollower;
    private Monster monster;
   
    //Awake is always called before any Start functions
    void Awake()
    {
        boneFollower = GetComponent<BoneFollower>();
        monster = GetComponentInParent<Monster>();
    }

    /// <summary>
    /// Bone rotation is followed only while the parent monster is attacking; this is rechecked
    /// every frame.
    /// </summary>
    void LateUpdate()
    {
        boneFollower.followBoneRotation = monster.IsAttacking;
    }
	
}
