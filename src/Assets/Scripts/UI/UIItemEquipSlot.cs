/*
 * Equipment slot bound to one character slot index. A click opens the item detail window for what
 * is equipped there, and a drag carries the item code, accepted slot type and slot index in
 * userData. A drop onto another equip slot swaps the weapon with the second weapon, or swaps the
 * two rings. A drop from an inventory slot swaps with that slot after checks on slot type, class,
 * species and level. onReceiveStartDrag marks this slot as a valid target while another slot is
 * dragged, and updateUI redraws from the character's slot and locks dragging when the slot is
 * empty.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class UIItemEquipSlot : UIItemSlot
{
    /// <summary>
    /// equipableType is the item slot type this slot accepts; slot is the character slot index it
    /// displays, cast to int wherever Character is queried.
    /// </summary>
    public Item.Slot equipableType;
    public Item.Slot slot;

    protected override void onClick(tk2dUIItem item)
    {
        if (Character.Current.isEquip((int)slot))
        {
            var data = Character.Current.getSlot((int)slot);
            UI.Show<UIItemDetail>().setItem(data);
            Audio.Play("Equip", 0f);
        }
    }

    public override void onDragStart()
    {
        base.onDragStart();
        var itemSlot = Character.Current.getSlot((int)slot);
        if (itemSlot != null)
        {
            // userData[0] holds the code and is read back by onDropTo and onReceiveStartDrag; the
            // order of these three values is what those methods expect.
            setValues(new object[]
            {
                (Item.Code)itemSlot.Code,
                equipableType,
                slot
            });
        }
    }

    public override void onDropTo(UIDraggableSlot button, bool isSameParent)
    {
        if (button is UIItemEquipSlot)
        {
            var code = (Item.Code)userData[0];
            // This local slot shadows the field and holds the dragged item's slot type, which
            // picks the weapon or ring swap.
            var slot = ItemExtension.GetData(code).Slot;
            if(slot == Item.Slot.Weapon)
            {
                var weapon = Character.Current.getSlot((int)Item.Slot.Weapon);
                // The value returned from equipping the main weapon into the second slot is then
                // equipped as the main weapon, so the two trade places when equip returns the item
                // it displaced.
                var subWeapon = Character.Current.equip((int)Item.Slot.SecondWeapon, weapon);
                Character.Current.equip((int)Item.Slot.Weapon, subWeapon);
            }
            else if (slot == Item.Slot.Ring)
            {
                // Both rings are taken off before either is put back, and each is re-equipped only
                // if present, so a single ring moves to the other side and leaves its old side
                // empty.
                var ring0 = Character.Current.dequip((int)Item.Slot.RightRing);
                var ring1 = Character.Current.dequip((int)Item.Slot.LeftRing);
                if(ring0 != null)
                    Character.Current.equip((int)Item.Slot.LeftRing, ring0);
                if(ring1 != null)
                    Character.Current.equip((int)Item.Slot.RightRing, ring1);
            }
        }
        else if (button is UIItemSlot)
        {
            int slotSource = button.GetComponent<UIItemSlot>().SlotIndex;
            ItemSlot itemSource = new ItemSlot();
            // The inventory entry is copied into a fresh ItemSlot because that inventory index is
            // overwritten below with the item taken off this slot.
            Inventory.Copy(Inventory.Get(slotSource), itemSource);

            Item.Data sourceitem = ItemExtension.GetData((Item.Code)itemSource.Code);
            // When no item data is found for the source code, all checks are skipped and the swap
            // still runs.
            if (sourceitem != null)
            {
                var sameSlot = sourceitem.Slot == equipableType;
                var canEquipClass = sourceitem.canEquip((Unit.Class)Character.Current.Class);
                var canEquipSpecies = sourceitem.canEquip((Unit.Species)Character.Current.Species);
                var canEquipLevel = sourceitem.RequireLevel <= Character.Current.Level;

                // Checks run in a fixed order; the first failure shows its message and returns
                // before any item moves or any sound plays.
                if (!sameSlot)
                {
                    UI.Toast(T.Message.CanNotEquipThisSlot);
                    return;
                }
                if (!canEquipClass)
                {
                    UI.Toast(T.Message.CanNotEquipClass);
                    return;
                }
                if (!canEquipSpecies)
                {
                    UI.Toast(T.Message.CanNotEquipSpecies);
                    return;
                }
                if (!canEquipLevel)
                {
                    UI.Toast(T.Message.NotEnoughLevel);
                    return;
                }
            }

            // The equipped item goes into the source inventory slot, and the copy is equipped only
            // if it is not empty, so dropping an empty inventory slot just unequips this slot.
            var itemTarget = Character.Current.dequip((int) slot);
            Inventory.Set(slotSource, itemTarget);
            if(!Inventory.IsEmpty(itemSource))
            {
                Character.Current.equip((int) slot, itemSource);
            }
        }
        Audio.Play("Equip", 0f);
        // Both ends of the drag are redrawn: the other slot through SendMessage, this one
        // directly.
        button.SendMessage("updateUI");
        updateUI();
    }

    protected override void onReceiveStartDrag(UIDraggableSlot item)
    {
        var itemCode = (Item.Code)item.userData[0];
        var classCheck = itemCode.GetData().canEquip((Unit.Class)Character.Current.Class);
        var speciesCheck = itemCode.GetData().canEquip((Unit.Species)Character.Current.Species);
        // The slot being dragged always stays enabled. Any other slot needs a class match, a
        // species match and a matching slot type; level is not checked here and is only caught on
        // drop.
        if (item == this || classCheck && speciesCheck && equipableType == ItemExtension.GetData(itemCode).Slot)
        {
            EnableSlot = true;
        }
        else
        {
            EnableSlot = false;
        }
    }

    public override void updateUI()
    {
        var index = (int)this.slot;
        var slot = Character.Current.getSlot(index);
        // A code of 0 counts as empty, the same as a missing slot.
        if (slot == null || slot.Code == 0)
        {
            level.Disable();
            IsLockDrag = true;
        }
        else
        {
            IsLockDrag = false;
            this.sprite.SetSprite(ItemExtension.GetSpriteID(this.sprite, (Item.Code) slot.Code),70);
            var data = ((Item.Code)slot.Code).GetData();
            this.sprite.SetSprite(ItemExtension.GetSpriteID(this.sprite, (Item.Code)slot.Code), 60);
            // Level 1 common or no-grade items show no label; level 1 items of a higher grade show
            // the first letter of the grade name; higher levels show the level minus one, so level
            // 4 shows "+3".
            if (slot.Level <= 1 && (data.Grade == Item.Grade.Common || data.Grade == Item.Grade.None))
            {
                level.Disable();
            }
            else
            {
                level.Enable();
                if (slot.Level <= 1 && data.Grade != Item.Grade.Common && data.Grade != Item.Grade.None)
                {
                    level.SetText(data.Grade.ToString()[0]);
                }
                else
                {
                    level.text = "+" + (slot.Level - 1);
                }
                level.color = data.Color;
            }
        }

        // The sprite is hidden while the slot is empty and shown otherwise.
        sprite.GetComponent<Renderer>().enabled = !IsLockDrag;
        sprite.gameObject.SetActive(!IsLockDrag);
        // The draggable container is snapped back to the slot's centre after any drag.
        draggableContainer.transform.localPosition = Vector3.zero;
    }
}
