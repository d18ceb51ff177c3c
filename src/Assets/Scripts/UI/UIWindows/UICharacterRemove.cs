/*
 * Confirmation window for deleting a character. set shows the character's skin and level, and Yes
 * removes the character, hides the window, refreshes the main screen and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICharacterRemove : UIWindow {
    public PlayerSkin skin;
    public TMPro.TextMeshPro levelText;

    CharacterData data;

    public void set(CharacterData data) {
        this.data = data;
        skin.Class = (Unit.Class)data.Class;
        skin.Species = (Unit.Species)data.Species;
        skin.Weapon = (Item.Code)data.getSlot((int)Item.Slot.Weapon).Code;
        levelText.text = "LV " + data.Level;
    }

    void onClickYes(tk2dUIItem item) {
        Character.Remove(data);
        base.hide();

        UI.Find<UIMain>().UpdateUI();
        UserData.SaveAll();
    }
}
