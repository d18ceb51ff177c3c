/*
 * Dresses a UI preview of a character from its saved data: it swaps the pooled weapon object under
 * weaponParent, shows or hides a pet skeleton, and passes class and species to PlayerSkin. The
 * index overload looks up the data and clears the old weapon first.
 */
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(Spine.Unity.SkeletonAnimation))]
public class UISkinedPlayer : MonoBehaviour
{
	protected Spine.Unity.SkeletonAnimation spineAnimation;
	public UISpineAnimation pet;
	public Transform weaponParent;
	public Transform roomSlotParent;
	private PlayerSkin skin;

	private void Awake()
	{
		spineAnimation = GetComponent<Spine.Unity.SkeletonAnimation>();
	}

	public void setCharacterIndex(CharacterData data)
	{
		if (null == skin)
		{
			skin = GetComponent<PlayerSkin>();
		}

		// Thieves always hold the Shuriken object, and the first child of weaponParent is then
		// given the actual equipped weapon code.
		if(data.Class == (int)Unit.Class.Thief)
		{
			Weapon = Item.Code.Shuriken;
			weaponParent.GetChild(0).gameObject.GetComponent<Shuriken>().setShuriken((Item.Code)data.getSlot((int)Item.Slot.Weapon).Code);
		}
		else
		{
			Weapon = (Item.Code)data.getSlot((int)Item.Slot.Weapon).Code;
		}

		int petCode = data.getSlot((int)Item.Slot.Pet).Code;

		// A pet code of 0 means no pet is equipped, so the pet is hidden.
		if (0 != petCode)
		{
			pet.gameObject.SetActive(true);
			pet.set(ObjectPool.GetResource<SkeletonDataAsset>(((Item.Code)petCode).ToString()));
			// Pets with the Fly option are raised one unit.
			pet.transform.SetLocalY(((Item.Code)petCode).GetData().HasOption(Option.Fly) ? 1 : 0);
		}
		else
		{
			pet.gameObject.SetActive(false);
		}

		skin.Class = (Unit.Class)data.Class;
		skin.Species = (Unit.Species)data.Species;
	}

	public void setCharacterIndex(int index)
	{
		if (0 < weaponParent.childCount)
		{
			ObjectPool.Release(weaponParent.GetChild(0).gameObject);
		}

		setCharacterIndex(Character.Get(index));
	}

	public Item.Code Weapon
	{
		get
		{
			return Item.Code.None;
		}
		set
		{
			// Releases the current weapon to the pool so that only one weapon object stays under
			// weaponParent.
			if (0 < weaponParent.childCount)
			{
				ObjectPool.Release(weaponParent.GetChild(0).gameObject);
			}

			// An empty weapon slot shows the Hand object.
			if(Item.Code.None == value)
			{
				value = Item.Code.Hand;
			}

			string name = value.ToString();

			// When the pool has no object for the full code name, the text before the first
			// underscore is used, so A_B becomes A.
			if(false == ObjectPool.Contains(name))
			{
				if(name.Contains("_"))
				{
					name = name.Split('_')[0];
				}
			}

			ObjectPool.Obtain(name, weaponParent);
		}
	}
}
