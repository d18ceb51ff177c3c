/*
 * Hand-rolled motion for dropped objects: each FixedUpdate applies horizontal drag, then gravity
 * and a short downward raycast against platforms, and writes the result to the Rigidbody2D.
 * Landing sets the ground flag and calls onGround for subclasses. Once both velocities are zero on
 * the ground, the rigidbody and gravity are switched off, and updates stop until EnableRigidBody
 * is set again.
 */
using UnityEngine;

public class FieldItemPhysics : MonoBehaviour
{
	public bool UseGravity;

	public float velocityY;

	public float velocityX;

	public float airDrag;

	public float groundDrag;

	protected Transform transform;

	protected Rigidbody2D rigidbody2D;

	bool _enableRigidBody;

	protected bool _isGround;

	protected virtual void Awake()
	{
		transform = GetComponent<Transform>();
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	public bool EnableRigidBody
	{
		get { return _enableRigidBody; }
		set
		{
			_enableRigidBody = value;
			// The body stays kinematic either way; the flag only changes collision detection and
			// whether FixedUpdate runs.
			rigidbody2D.isKinematic = true;
			rigidbody2D.collisionDetectionMode = (value ? CollisionDetectionMode2D.Continuous : CollisionDetectionMode2D.None);
		}
	}

	public bool IsGround
	{
		get { return _isGround; }
	}

	protected virtual void FixedUpdate()
	{
		if (GameMap.Pause)
			return;

		if (!EnableRigidBody)
			return;

		var deltaTime = Time.fixedDeltaTime;

		var x = transform.position.x;
		var y = transform.position.y;
		var z = transform.position.z;

		// drag
		if (velocityX != 0)
		{
			if (0f < velocityX)
			{
				// Drag grows with speed and adds a fixed air drag, clamped so it never reverses
				// direction; e.g. with 0.02 s steps, a velocity of 4 loses 0.04 and then airDrag *
				// 0.02.
				velocityX -= deltaTime * Mathf.Abs(velocityX) / 2;
				velocityX -= airDrag * deltaTime;

				if (velocityX <= 0)
					velocityX = 0;
			}
			else if (velocityX < 0f)
			{
				velocityX += deltaTime * Mathf.Abs(velocityX) / 2;
				velocityX += airDrag * deltaTime;

				if (velocityX >= 0)
					velocityX = 0;
			}

			if (IsGround)
			{
				if (velocityX < 0f)
				{
					velocityX += groundDrag * deltaTime;

					if (0 <= velocityX)
						velocityX = 0;
				}
				else if (0f < velocityX)
				{
					velocityX -= groundDrag * deltaTime;

					if (velocityX <= 0)
						velocityX = 0;
				}

				x += velocityX * Time.deltaTime * 10;
			}
			else
			{
				x += velocityX * Time.deltaTime * 10;
			}
		}

		if (!IsGround)
		{
			if (UseGravity)
				velocityY += deltaTime * Physics2D.gravity.y;

			y += velocityY * deltaTime;

			var isUpdateTransform = false;

			if (velocityY <= 0)
			{
				// Casts 0.6 down from half a unit above the new position, so it finds platforms up
				// to 0.1 below the object.
				var hit = Physics2D.Raycast(new Vector3(x, (y + 0.5f)), -Vector2.up, 0.6f, Layer.PlatformMask);
				if (hit.collider != null)
				{
					isUpdateTransform = true;

					y = hit.point.y;
					rigidbody2D.position = new Vector3(x, hit.point.y);

					rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0f);

					_isGround = true;

					onGround();

					velocityY = 0;
				}
				else
				{
					_isGround = false;
					velocityY += deltaTime * Physics2D.gravity.y;
				}
			}

			if (!isUpdateTransform)
				rigidbody2D.position = new Vector3(x, y, z);
		}

		// 혹시나 x만 변했을까봐, 변하면 직접 돌입 처리함.
		if (rigidbody2D.position.x != x || transform.position.y != y)
		{
			rigidbody2D.position = new Vector3(x, y, z);
		}

		// 물리 효과 종료.
		if (velocityY == 0 && velocityX == 0 && _isGround)
		{
			EnableRigidBody = false;
			UseGravity = false;
		}
	}

	public virtual void onGround()
	{
	}
}
