/*
 * An inventory cell that shows the item stored at its computed index, lets that item be dragged,
 * and reacts when it is dropped on another slot. A drop on a sibling cell swaps both the UI and
 * the Inventory entries. A drop on an equip slot equips the item if the level and slot type match,
 * and puts any item it replaces back into the freed index. While a drag is under way, handlers
 * that are registered only while enabled dim and disable cells that cannot take the item, then
 * restore them when the drag ends.
 */
using UnityEngine;

public class UIItemSlot : UIDraggableSlot {
	
	[SerializeField] protected tk2dBaseSprite sprite;
	[SerializeField] protected TMPro.TextMeshPro count;
	[SerializeField] protected TMPro.TextMeshPro level;

	protected tk2dBaseSprite slotSprite;

	public override void onDropTo(UIDraggableSlot button, bool isSameParent)
	{
		if(isSameParent)
		{
			swapTo(button);
			// Both indices come from SlotIndex, which uses sibling order within the bag page
			// currently shown.
			int sourceIndex = SlotIndex;
			int targetIndex = button.GetComponent<UIItemSlot>().SlotIndex;
			Inventory.Swap(sourceIndex,targetIndex);
		}
		else if(button is UIItemEquipSlot)
		{
			var equipSlot = button.GetComponent<UIItemEquipSlot>();
			var inventorySlot = Inventory.Get(SlotIndex);
			
			// The level check comes first and is the only failure that shows a toast; a slot-type
			// mismatch silently does nothing.
			if(((Item.Code)inventorySlot.Code).GetData().RequireLevel <= Character.Current.Level)
			{
				if(equipSlot.equipableType == ((Item.Code)inventorySlot.Code).GetData().Slot)
				{
					// equip returns what was in that equip slot. Removing the entry and then
					// writing the old item to the same index makes this a swap, and an empty
					// previous item leaves the cell empty.
					var oldEquip = Character.Current.equip((int)equipSlot.slot, inventorySlot);
					Inventory.Remove(SlotIndex);

					if(oldEquip != null && Inventory.IsEmpty(oldEquip) == false)
					{
						Inventory.Set(SlotIndex, oldEquip);
					}
				}
			}
			else
			{
				UI.Toast(T.Message.NotEnoughLevel);
			}
		}

		Audio.Play("Equip");

		// The target is only known as the base slot type, so it is refreshed by message.
		button.SendMessage("updateUI");
		updateUI();
	}
	

	public override void onDragStart()
	{
		base.onDragStart();

		var code = (Item.Code)Inventory.Get(SlotIndex).Code;
		// Item.Slot.None marks this drag as coming from a plain inventory cell rather than from an
		// equip slot.
		setValues(code, Item.Slot.None);
	}
	


	public override void updateUI()
	{
		var itemSlot = Inventory.Get(SlotIndex);
		// The lookups are lazy because EnableSlot can run before the first updateUI and needs the
		// same references.
		if(sprite == null) sprite = transform.FindChild("Item").GetComponent<tk2dBaseSprite>();
		if(slotSprite == null) slotSprite = transform.GetComponent<tk2dBaseSprite>();
		
		sprite.gameObject.SetActive(Inventory.IsEmpty(itemSlot) == false);
		// An empty cell cannot start a drag.
		IsLockDrag = Inventory.IsEmpty(itemSlot);
		

		level.Disable();

		if(Inventory.IsEmpty(itemSlot) == false)
		{
			var data = ((Item.Code)itemSlot.Code).GetData();

			sprite.SetSprite(ItemExtension.GetSpriteID(sprite, (Item.Code)itemSlot.Code), 60);

			// Stored levels are one above the shown bonus. Level 1 or below with Common or None
			// grade hides the label, level 1 with a higher grade shows the grade's first letter,
			// and level 3 shows "+2".
			if(itemSlot.Level <= 1 && (data.Grade == Item.Grade.Common || data.Grade == Item.Grade.None))	
			{
				level.Disable();
			}
			else
			{
				level.Enable();
				
				if(itemSlot.Level <= 1 && data.Grade != Item.Grade.Common && data.Grade != Item.Grade.None)
				{
					level.SetText(data.Grade.ToString()[0]);
				}
				else
				{
					level.text = "+"+(itemSlot.Level-1);
				}

				level.color = data.Color;
			}
		}
		
		// This snaps the dragged visual back to the cell after a drag has moved it.
		draggableContainer.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Subscription is paired with OnDisable so inactive cells stop reacting to drags.
	/// </summary>
	protected virtual void OnEnable()
	{
		UIDragDrop.OnDragEnter+= onReceiveStartDrag;
		UIDragDrop.OnDragExit += onReceiveCompleteDrag;
	}
	protected virtual void OnDisable()
	{
		UIDragDrop.OnDragEnter-= onReceiveStartDrag;
		UIDragDrop.OnDragExit-= onReceiveCompleteDrag;
	}
	
	protected virtual void onReceiveStartDrag(UIDraggableSlot item)
	{
		var code = (Item.Code)item.userData[0];
		
		// A drag from an equip slot would swap this cell's item into that equip slot, so that item
		// must fit the player's class and species and that slot. An empty cell always accepts.
		if(item is UIItemEquipSlot)
		{
			var equipSlot = ((Item.Slot)item.userData[1]);

			var currentSlot = Inventory.Get(SlotIndex);
			var currentCode = (Item.Code)currentSlot.Code;
			var canClass = Inventory.IsEmpty(currentSlot) || currentCode.GetData().canEquip((Unit.Class)Character.Current.Class);
			var canSpecies = Inventory.IsEmpty(currentSlot) || currentCode.GetData().canEquip((Unit.Species)Character.Current.Species);
			var isSlotEqual = Inventory.IsEmpty(currentSlot) || currentCode.GetData().Slot == equipSlot	;
			var canEquip = (canClass && canSpecies && isSlotEqual) || Inventory.IsEmpty(currentSlot);

			if(canEquip)	EnableSlot = true;
			else			EnableSlot = false;
		}

		else if(item is UIItemSlot)
		{
			EnableSlot = true;
		}
		
	}
	
	protected virtual void onReceiveCompleteDrag(UIDraggableSlot item)
	{
		EnableSlot = true;
	}
	
	/// <summary>
	/// The getter reports the collider state. The setter tints the slot, the item and any count at
	/// 80/255 grey when disabled, and toggles the collider.
	/// </summary>
	protected bool EnableSlot
	{
		get{return GetComponent<Collider>().enabled;}
		set{
			if(sprite == null) sprite = transform.FindChild("Item").GetComponent<tk2dBaseSprite>();
			if(slotSprite == null) slotSprite = transform.GetComponent<tk2dBaseSprite>();
			
			if(value)
			{
				slotSprite.SetColor(255,255,255,255);
				sprite.SetColor(255,255,255,255);
				
				if(count != null)count.SetColor(255,255,255,255);
			}
			else
			{
				slotSprite.SetColor(80,80,80,255);
				sprite.SetColor(80,80,80,255);
				
				if(count != null)count.SetColor(80,80,80,255);
			}
			
			GetComponent<Collider>().enabled = value;
		}
	}
	
	public int SlotIndex
	{
		get
		{
			// For example, with CurrentBag 1, a BagSize of 16 and sibling index 3, the index is
			// 19.
			return UIInventory.CurrentBag * Inventory.BagSize + transform.GetSiblingIndex();
		}
	}
}
