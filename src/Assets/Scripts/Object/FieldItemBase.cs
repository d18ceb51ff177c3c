/*
 * Shared base for pooled pickups. AwakePoolItem resets state and physics for reuse. FixedUpdate
 * bounces the item off the map's side walls and enables its collider only within 1 unit of the
 * player. Landing starts a looping bob tween tagged with the GameObject, so the pause listeners
 * and later kills can find it. pickUp disables the collider and marks the item eaten before the
 * subclass hook runs.
 */
using DG.Tweening;
using UnityEngine;

public class FieldItemBase : FieldItemPhysics, IPoolItem
{
	public virtual int Value
	{
		get { return value; }
		set { this.value = value; }
	}

	public tk2dBaseSprite sprite;

	public GameObject staticParent;

	protected int value;
	protected bool ate;

	Transform staticTransform;

	public virtual void AwakePoolItem()
	{
		GameMap.RegisterObject(transform);

		ate = false;
		if (GetComponent<Collider2D>() != null)
			GetComponent<Collider2D>().enabled = true;

		staticTransform = staticParent.transform;
		staticTransform.SetLocalY(0);

		sprite.SetAlpha(1);
		sprite.transform.localPosition = Vector3.zero;

		_isGround = false;
		UseGravity = true;
		EnableRigidBody = true;

		// Kills any tween left from this pooled object's previous use before a new bob can start.
		DOTween.Kill(gameObject);

		GameMap.RegisterPauseListener(onPause, onResume);
	}

	void onPause()
	{
		DOTween.Pause(gameObject);
	}

	void onResume()
	{
		DOTween.Play(gameObject);
	}

	public virtual void OnReleasePoolItem()
	{
	}

	void OnDisable()
	{
		if (gameObject.activeInHierarchy)
			ObjectPool.Release(gameObject);
	}

	protected override void FixedUpdate()
	{
		if (GameMap.Pause)
			return;

		if (GameMap.Current == null)
			return;

		base.FixedUpdate();

		// 이전
		if (transform.position.x <= GameMap.Current.LeftWall && velocityX < 0f)
		{
			velocityX = velocityX * -1f;
		}
		// 다음
		else if (GameMap.Current.RightWall <= transform.position.x && 0f < velocityX)
		{
			velocityX = velocityX * -1f;
		}

		if (!ate && GetComponent<Collider2D>() != null)
			GetComponent<Collider2D>().enabled = Vector2.Distance(transform.position, GameMap.Player.transform.position) <= 1f;
	}

	public override void onGround()
	{
		base.onGround();

		// Allows only one bob tween per item; it rises 0.1 over one second and yoyos forever.
		if (!DOTween.IsTweening(gameObject))
			DOTween.To((value) =>
			{
				if (GameMap.Pause)
					return;

				staticTransform.SetLocalY(value);
			}, staticTransform.localPosition.y, staticTransform.localPosition.y + 0.1f, 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId(gameObject);
	}

	public void pickUp(Collider2D other)
	{
		GetComponent<Collider2D>().enabled = false;
		ate = true;
		onPickUp(other);
	}

	protected virtual void onPickUp(Collider2D other)
	{
	}
}
