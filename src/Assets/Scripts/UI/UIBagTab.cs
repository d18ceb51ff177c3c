/*
 * A bag tab that switches the shown bag on click and also acts as a drop target for dragged items.
 * During a drag it becomes a target only when the item fits its bag, and a drop moves the item
 * there.
 */
using UnityEngine;
using System;

public class UIBagTab : UITabItem, UIDropListener {
    UIInventory uiInventory;
    tk2dBaseSprite bagIcon;

    /// <summary>
    /// Tab objects are named from 1 while bags are indexed from 0, so a tab named "2" is bag 1.
    /// </summary>
    int BagID {
        get {
            return gameObject.name.ToInt() - 1;
        }
    }

    bool _enableInsert = false;
    /// <summary>
    /// Setting this swaps the icon sprite and turns the collider on or off with it.
    /// </summary>
    bool EnableInsert {
        get {
            return _enableInsert;
        }
        set {
            if (bagIcon != null) {
                bagIcon.SetSprite(value ? 3 : 10);
            }
            GetComponent<Collider>().enabled = value;
            _enableInsert = value;
        }
    }

    protected override void onClick(tk2dUIItem uiItem) {
        base.onClick(uiItem);

        if (uiInventory == null) {
            uiInventory = transform.GetComponentInParent<UIInventory>();
        }
        UIInventory.CurrentBag = BagID;
        uiInventory.updateUI();
    }

    protected virtual void OnEnable() {
        if (bagIcon == null) {
            bagIcon = transform.GetChild(0).GetComponent<tk2dBaseSprite>();
        }
        // The drag events are static, so OnDisable removes these handlers; hidden tabs then ignore
        // drags and handlers are not added twice.
        UIDragDrop.OnDragEnter += OnReceiveDragEnter;
        UIDragDrop.OnDragExit += OnReceiveDragExit;
    }

    protected virtual void OnDisable() {
        UIDragDrop.OnDragEnter -= OnReceiveDragEnter;
        UIDragDrop.OnDragExit -= OnReceiveDragExit;
    }

    void OnReceiveDragEnter(UIDraggableSlot slot) {
        // The tab of the bag currently shown never becomes a target.
        if (BagID == UIInventory.CurrentBag) {
            EnableInsert = false;
            return;
        }

        Item.Code code = (Item.Code)slot.userData[0];
        // 가지고 있는 슬롯 중에 내용이 있으면서 수량이 꽉차지 않은 경우 스택이 가능하므로 가방 슬롯의 여분을 체크할 필요가 없음
        if (code.GetData().Type == Item.Type.Stack && Inventory.FindWithCodeInBag((int)code, BagID) != null) {
            EnableInsert = true;
            return;
        }
        EnableInsert = Inventory.HasEmptySlotInBag(BagID);
    }

    void OnReceiveDragExit(UIDraggableSlot slot) {
        EnableInsert = false;
        // Turns back on the collider that EnableInsert just disabled, so the tab stays clickable
        // after the drag.
        GetComponent<Collider>().enabled = true;
    }

    public void onDropHere(UIDraggableSlot button) {
        Item.Code code = (Item.Code)button.userData[0];
        
        // Equipment sources carry their equip slot in userData[2]. The item is unequipped and
        // copied into the first empty slot of this bag when there is one. This type is tested
        // first, so a slot that is both types takes this path.
        if (button is UIItemEquipSlot) {
            Item.Slot equipSlot = (Item.Slot)button.userData[2];
            ItemSlot slot = Character.Current.dequip((int)equipSlot);
            ItemSlot targetSlot = Inventory.FindEmptySlotInBag(BagID);
            if (targetSlot != null) {
                Inventory.Copy(slot, targetSlot);
            }
        } else if (button is UIItemSlot) {
            Item.Type type = code.GetData().Type;
            
            UIItemSlot ui = button.GetComponent<UIItemSlot>();
            ItemSlot slot = Inventory.Remove(ui.SlotIndex);

            ItemSlot targetSlot = Inventory.FindEmptySlotInBag(BagID);
            if (targetSlot != null) {
                Inventory.Copy(slot, targetSlot);
            } else if (type == Item.Type.Stack) {
                Inventory.FindWithCodeInBag((int)code, BagID).Count += slot.Count;
            }
        }

        button.SendMessage("updateUI");
        Audio.Play("Equip");
    }
}
