/*
 * Gold pickup whose value sets its sprite. On top of the base behavior, it enables its collider
 * within the pet's pick-up range and offers itself as the pet's target. Picking it up adds the
 * value to inventory gold, shows floating "+ value" text, fades out over 0.2 seconds, and then
 * returns to the pool.
 */
using DG.Tweening;
using System.Text;
using UnityEngine;

public class Gold : FieldItemBase
{
	public static int[] Types = new[] { 100, 50, 10, 5, 1 };

	/// <summary>
	/// A shared builder is reused for every pickup text; setting Length = 0 clears it first.
	/// </summary>
	static StringBuilder strBuilder = new StringBuilder();

	public override void AwakePoolItem()
	{
		base.AwakePoolItem();

		// 스태틱 높이를 조금 다르게
		staticParent.transform.SetLocalY(MathUtil.random(-0.05f, 0.05f));
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if (!ate && GetComponent<Collider2D>() != null)
		{
			var player = GameMap.Player;
			if (player != null)
			{
				var pet = GameMap.Player.pet;

				if (pet != null)
				{
					var inRange = Vector2.Distance(transform.position, player.transform.position) <= pet.PickUpRange;

					if (inRange)
					{
						GetComponent<Collider2D>().enabled = true;

						if (GameMap.Player.pet.targetGold == null)
							GameMap.Player.pet.targetGold = this;
					}
				}
			}
		}
	}

	protected override void onPickUp(Collider2D other)
	{
		base.onPickUp(other);

		Inventory.Gold += Value;

		var hudText = ObjectPool.Obtain("UIHudText").GetComponent<UIHudText>();
		hudText.setColor(new Color(1f, 179f / 255f, 64f / 255f));
		strBuilder.Length = 0;
		strBuilder.Append("+ ");
		strBuilder.Append(Value);

		var position = (Vector2)transform.position;
		position.y += 0.5f;
		hudText.show(strBuilder.ToString(), position, position.y + 0.5f, 0.5f);

		DOTween.Kill(gameObject);
		DOTween.To((value) =>
		{
			sprite.SetAlpha(value);
		}, 1, 0, 0.2f).OnComplete(() =>
		{
			ObjectPool.Release(gameObject);
		}).SetId(gameObject);

		Audio.Play("Coin");
	}

	public override int Value
	{
		get { return value; }
		set
		{
			this.value = value;

			// Thresholds follow Types from largest down; e.g. 60 gets sprite 0 for the 50 tier,
			// and 0 or less falls to sprite 2.
			if (100 <= value)
				sprite.spriteId = 4;
			else if (50 <= value)
				sprite.spriteId = 0;
			else if (10 <= value)
				sprite.spriteId = 1;
			else if (5 <= value)
				sprite.spriteId = 3;
			else
				sprite.spriteId = 2;
		}
	}
}
