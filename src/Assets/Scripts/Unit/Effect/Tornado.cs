/*
 * Ground-hugging magic ball: it moves horizontally in the weapon's facing direction, snaps to the
 * platform under it each physics step, and slows down after part of its particle lifetime. When a
 * monster hit is accepted by addHitList, the particle stops looping and the ball detaches from its
 * parent. It is released after more than 100 pixels off screen, if auto-release is set.
 */
using System.Collections;
using UnityEngine;

public class Tornado : MagicBall
{
	protected override void onShow()
	{
		base.onShow();

		Sleep = false;
		velocity.x = EffectInfo.Get(this, Option.Velocity) * (Weapon.Direction.x <= 0f ? -1 : 1);

		StartCoroutine(coSlowDown(particle.duration * 0.75f));
	}

	IEnumerator coSlowDown(float time)
	{
		var originVelocity = velocity.x;

		var curTime = 0f;

		while (true)
		{
			yield return null;

			if (GameMap.Pause)
				continue;

			curTime += Time.deltaTime;

			// Speed holds until 60% of the given time, then falls as 1 / slowTime; e.g. a time of
			// 2 gives a 1.2 s hold and half speed at 2.4 s.
			var slowTime = curTime / (time * 0.6f);

			if (1f <= slowTime)
				velocity.x = originVelocity / slowTime;
		}
	}

	protected override void FixedUpdate()
	{
		if (Sleep)
			return;

		velocity.y = 0;

		if (!moving)
			return;

		if (GameMap.Pause)
			return;

		time += Time.fixedDeltaTime;

		velocity += PhysicsEffect.gravity * (1 - (useGravity ? 0 : 1)) * Time.fixedDeltaTime;

		var position = velocity * Time.deltaTime;
		transform.LookAt(transform.position + position);
		transform.position += position;

		// 지형 보정
		var sourcePosition = transform.position;
		// Casts 20 units down from 10 above, so it snaps to a platform anywhere from 10 below to
		// 10 above.
		sourcePosition.y = sourcePosition.y + 10f;
		var hit = Physics2D.Raycast(sourcePosition, -Vector2.up, 20f, Layer.PlatformMask);
		if (hit.collider != null)
			sourcePosition.y = hit.point.y;
		transform.position = sourcePosition;

		transform.localEulerAngles = new Vector3(0, (velocity.x <= 0 ? 180 : 0), -transform.localEulerAngles.x);

		if (CollisionEnable)
			updateCollision();

		// 화면 밖으로 나가면 사라짐.
		screenOutTime += Time.deltaTime;
		// The off-screen check only starts after one second.
		if (screenOutTime >= 1f)
		{
			var release = false;
			var screenPos = Camera.main.WorldToScreenPoint(transform.position);
			if (screenPos.x < -100f)
				release = true;
			else if (screenPos.x > Screen.width + 100)
				release = true;
			else if (screenPos.y < -100f)
				release = true;
			else if (screenPos.y > Screen.height + 100)
				release = true;

			if (release && IsAutoRelease)
				base.release();
		}
	}

	protected override void updateCollision()
	{
		RaycastHit2D hit2D = new RaycastHit2D();
		if (circleCollider2D != null)
			hit2D = Physics2D.CircleCast(transform.position, circleCollider2D.radius, -Vector2.right, 0f, Layer.MonsterMasks);
		else if (boxCollider2D != null)
			hit2D = boxCollider2D.Cast(Layer.MonsterMasks);

		if (hit2D.collider != null)
		{
			var unit = hit2D.collider.GetUnitComponent();

			var hitTickTime = EffectInfo.Get(this, Option.HitTickTime, 999999);

			if (addHitList(unit, hitTickTime))
			{
				OnCollision(hit2D.collider, hit2D.point);

				particle.loop = false;
				gameObject.transform.SetParent(null);
			}
		}
	}
}
