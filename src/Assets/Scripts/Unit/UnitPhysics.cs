/*
 * Moves a 2D unit by its own integration in FixedUpdate: capped gravity, motion by the current
 * velocity, x clamped inside the map walls, and a snap onto a platform when falling onto one. jump
 * raises the vertical velocity while jumpCount allows it, setting IsGround true resets the count,
 * and OnGround runs on the landing step. Facing is kept as the transform's y rotation.
 */
using UnityEngine;
using System;

public class UnitPhysics : MonoBehaviour
{
    protected const float MAX_VELOCITY_Y = -23f;
    protected const float BASE_SPEED = 3f;
    public event Action OnJump;
    protected UnitState state;

    protected int jumpCount = 0;
    public bool canDoubleJump = false;

    [HideInInspector]
    public Transform transform;
    [HideInInspector]
    public Rigidbody2D rigidbody2D;

    /// <summary>
    /// Subclasses overriding Awake must call this, or transform and rigidbody2D stay null.
    /// </summary>
    protected virtual void Awake()
    {
        //	CachedComponents
        rigidbody2D = GetComponent<Rigidbody2D>();
        transform = GetComponent<Transform>();
    }

    protected void clearEvent()
    {
        OnJump = null;
    }

    private bool _isGround = false;

    protected virtual void FixedUpdate()
    {
        // Nothing moves while paused or with no map loaded.
        if (GameMap.Pause || GameMap.Current == null)
            return;

        bool isFinishJumping = false;
        var newPos_x = rigidbody2D.position.x;
        var newPos_y = rigidbody2D.position.y;
        var oldPos_y = transform.position.y;
        var new_velo_y = rigidbody2D.velocity.y;
        var new_velo_x = rigidbody2D.velocity.x;
        //velocity x를 적용하여 적용된 velocity y를 가져온다
        if (UseGravity)
        {
            // Gravity adds g·dt per step, with the fall speed capped at MAX_VELOCITY_Y: with dt
            // 0.02 and g -9.81, a unit at rest reaches -0.1962. With UseGravity false, the
            // vertical velocity is kept as it is.
            new_velo_y = rigidbody2D.velocity.y + Time.fixedDeltaTime * Physics2D.gravity.y;
            if (new_velo_y <= MAX_VELOCITY_Y)
            {
                new_velo_y = MAX_VELOCITY_Y;
            }
        }
        newPos_y += new_velo_y * Time.fixedDeltaTime;

        //X위치를 적용한다
        if (0 < new_velo_x)
        {
            newPos_x += rigidbody2D.velocity.x * Time.fixedDeltaTime;
            Direction = Right;
        }
        else if (new_velo_x < 0)
        {
            newPos_x += rigidbody2D.velocity.x * Time.fixedDeltaTime;
            Direction = Left;
        }

        //x는 맵 밖으로 나갈 수 없다
        if (newPos_x < GameMap.Current.LeftWall)
        {
            newPos_x = GameMap.Current.LeftWall;
        }
        else if (newPos_x > GameMap.Current.RightWall)
        {
            newPos_x = GameMap.Current.RightWall;
        }

        //바닥이 갑자기 뚫리는 현상 제거 코드
        bool isApplyRaycast = false;
        if (new_velo_y < 0)
        {
            // While falling, a 0.2-long ray from 0.1 above the old height catches a platform up to
            // 0.1 below it. The unit is placed on the hit point with its vertical speed zeroed, so
            // a fast step cannot pass through.
            var result = Physics2D.Raycast(new Vector3(newPos_x, oldPos_y + 0.1f), -Vector2.up, 0.2f, Layer.PlatformMask);
            if (result.collider != null)
            {
                isApplyRaycast = true;
                rigidbody2D.position = new Vector3(newPos_x, result.point.y);
                rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0);
                // The landing event fires only on the step where IsGround changes from false to
                // true.
                if (IsGround == false)
                {
                    isFinishJumping = true;
                }
                IsGround = true;
                new_velo_y = 0f;
            }
        }

        if (isApplyRaycast == false)
        {
            rigidbody2D.position = new Vector3(newPos_x, newPos_y, transform.position.z);
        }
        rigidbody2D.velocity = new Vector2(new_velo_x, new_velo_y);

        if (isFinishJumping)
        {
            OnGround();
        }
    }

    protected virtual void OnGround()
    {
    }

    public bool UseGravity
    {
        get;
        set;
    }
    public bool IsGround
    {
        get { return _isGround; }
        set
        {
            // Landing clears the state's jump flag and resets the jump count.
            if (value == true)
            {
                if (state != null)
                {
                    state.Jumping = false;
                }
                jumpCount = 0;
            }
            _isGround = value;
        }
    }
    public bool jump()
    {
        return jump(JumpAbility);
    }
    public virtual bool jump(float value, bool callOnJump = true)
    {
        if (GameMap.Pause)
            return false;

        if (CanJump)
        {
            rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, value);
            IsGround = false;
            ++jumpCount;
            if (state != null)
            {
                state.Jumping = true;
            }
            if (callOnJump && OnJump != null)
            {
                OnJump();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 마지막 상호작용이 땅에 있지 않았다면 false
    /// </summary>
    public bool CanJump
    {
        // jumpCount 0 always allows a jump, and 1 allows a second only with canDoubleJump.
        get { return (jumpCount <= 0) || (canDoubleJump && (jumpCount <= 1)); }
    }
    /// <summary>
    /// 점프에 가감해야 할 상태가 있다면, 이 프로퍼티를 오버라이드 하라.
    /// </summary>
    public virtual float JumpAbility
    {
        get { return 5.75f; }
    }
    public virtual Vector2 Direction
    {
        // Rounded y rotation 0 means left and any other value means right. The setter writes 180
        // for right and 0 for left, and only when the facing changes.
        get { return (Mathf.RoundToInt(transform.localEulerAngles.y) == 0 ? Left : Right); }
        set
        {
            if (Direction != value)
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, (value == Vector2.right) ? 180 : 0, transform.localEulerAngles.z);

        }
    }
    public static Vector2 Right
    {
        get { return Vector2.right; }
    }
    public static Vector2 Left
    {
        get { return -Vector2.right; }
    }
}
