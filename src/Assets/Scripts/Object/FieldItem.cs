/*
 * A pooled field item whose identity is its Item.Code, stored as the GameObject's name. Setting
 * Code picks a sprite and, for grades other than Common or the default, attaches a pooled glow
 * effect that OnReleasePoolItem returns to the pool. Picking it up moves one unit into the
 * inventory, or shows a full-inventory toast.
 */
using UnityEngine;

public class FieldItem : FieldItemBase
{
	FieldItemEffect effect;

	public Item.Code Code
	{
		get { return gameObject.name.TryParse<Item.Code>(); }
		set
		{
			gameObject.name = value.ToString();
			var spriteId = sprite.Collection.GetSpriteIdByName(gameObject.name);

			// 디폴트로 아이템 이름_d 를 할당하였기에, 스프라이트가 없는 경우가 있다.
			// _d 떼고 스프라이트가 있는지 체크해준다.
			if (spriteId <= 0 && gameObject.name.Contains("_"))
				spriteId = sprite.Collection.GetSpriteIdByName(gameObject.name.Split(new char[] { '_' })[0]);

			if (spriteId > 1)
			{
				sprite.SetSprite(spriteId);

				var size = sprite.GetSize().y;
				// The offset is half the height divided by 80, e.g. a height of 40 gives 40 / 80 /
				// 2 = 0.25.
				var offset = (size / 80f) / 2f;
				sprite.transform.localPosition = new Vector3(0, offset, 0);
			}

			var data = value.GetData();
			if (data.Grade != Item.Grade.Common && data.Grade != default(Item.Grade))
			{
				effect = ObjectPool.Obtain("FieldItemEffect").GetComponent<FieldItemEffect>();
				effect.transform.SetParent(transform);
				effect.transform.localPosition = Vector3.zero;
				effect.Grade = data.Grade;
			}
		}
	}

	protected override void onPickUp(UnityEngine.Collider2D other)
	{
		if (Inventory.HasEmptySlot)
		{
			var code = gameObject.name.TryParse<Item.Code>();
			if (code != default(Item.Code))
			{
				ObjectPool.Release(gameObject);
				Inventory.Add((int)code, 1);
			}
		}
		else
		{
			if (!UI.IsShow<UIMessage>())
				UI.Toast(T.Message.InventoryFull);
			// Clearing ate lets FixedUpdate toggle the collider again, so the pickup can be
			// retried later.
			ate = false;
		}
	}

	public override void OnReleasePoolItem()
	{
		if (effect != null)
		{
			ObjectPool.Release(effect.gameObject);
			effect = null;
		}

		base.OnReleasePoolItem();
	}
}
