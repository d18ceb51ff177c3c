/*
 * Fills the character-select scroll with one card per character plus one create card, capped at
 * five cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICharacterSlots : UIScroll {
    List<UICharacterListItem> characterList = new List<UICharacterListItem>();

    void OnEnable() {
        if (Application.isPlaying) {
            updateUI();
        }
    }

    bool needUpdate;
    void Update() {
        // Grid layout is deferred to the next Update after the cards are built.
        if (needUpdate) {
            needUpdate = false;
            uiGrid.updateGrid();
        }
    }

    public override void updateUI() {
        characterList.ReleaseChildren();
        // create mode로 전환하기 위해서 + 1
        int slot = Mathf.Min(5, Character.Count + 1);
        for (int i = 0; i < slot; ++i) {
            var listItem = templete.Clone<UIGroup>(contentContainer.transform).GetComponent<UICharacterListItem>();
            listItem.Index = i;
            listItem.onCustomize();
            characterList.Add(listItem);
        }
        needUpdate = true;
    }
}
