/*
 * Shows an item preview: pets as a Spine animation with a fixed shadow, other items as a tk2d
 * sprite scaled by its size with a shadow fitted below its bounds, plus an optional "+level"
 * label.
 */
using UnityEngine;

public class UIItemSprite : UIGroup
{
	public tk2dSprite itemSprite;
	public UISpineAnimation itemSpine;
	public TMPro.TextMeshPro itemLevel;
	public tk2dSprite shadowSprite;
	


	virtual public void set(Item.Code code, int level)
	{
		var data = code.GetData();

		if(data.Slot == Item.Slot.Pet)
		{
			if(itemSprite != null) itemSprite.Disable();
			if(itemSpine != null)
			{
				itemSpine.Enable();
				itemSpine.set(ObjectPool.GetResource<SkeletonDataAsset>(data.Code.ToString()));
				

				if(shadowSprite != null) 
				{
					shadowSprite.transform.SetLocalY(0.45f);
					shadowSprite.scale = new Vector3(0.7f,0.6f);
				}
			}
		}
		else
		{
			if(itemSprite != null)
			{
				itemSprite.Enable();
				itemSprite.SetSprite(code);
				itemSprite.scale = Vector3.one;			
				
				// Small sprites get a bigger boost: a 40×64 sprite has a smaller side of 40, so it
				// is doubled, while a 64×80 sprite is scaled by 1.5.
				if(Mathf.Min(itemSprite.GetSize().x, itemSprite.GetSize().y) <= 48f)
				{
					itemSprite.scale = Vector3.one * 2f;
				}
				else
				{
					itemSprite.scale = Vector3.one * 1.5f;
				}
				
				// The bounds are read after scaling, so the shadow sits 0.05 above the scaled
				// sprite's bottom edge.
				var bound = itemSprite.GetComponent<Renderer>().bounds;
				if(shadowSprite != null)
				{
					shadowSprite.transform.SetWorldY(bound.min.y + 0.05f);
					Vector3 scale = bound.size / 2f;
					// The shadow is half the sprite's size, with its height capped at 1.6 times
					// its width: bounds of 2×4 give a shadow of (1, 1.6).
					scale.y = Mathf.Min(scale.x * 1.6f, scale.y);
					shadowSprite.scale = scale;
				}
			}

			if(itemSpine != null)
			{
				itemSpine.Disable();
			}
		}

		if(itemLevel != null)
		{
			// A level of 0 hides the label, though its text is still written.
			itemLevel.SetActive(level > 0);
			itemLevel.text = "+"+level;
		}
	}
}
