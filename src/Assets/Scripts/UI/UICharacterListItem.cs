/*
 * One card in the character-select scroll. For an index below Character.Count it shows that
 * character with a pulsing aurora, its level and a remove button, and the index becomes its object
 * name. Any other index becomes a "Create" card with a lock sprite and the create button.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class UICharacterListItem : UIScrollItem, UIScrollItemSetListener, UIScrollItemClickListener {
    public GameObject lockSprite;
    public SkeletonAnimation character;
    public tk2dBaseSprite button;
    public TMPro.TextMeshPro buttonText;
    public TMPro.TextMeshPro levelText;
    public GameObject aurora;
    public UISkinedPlayer skinedPlayer;
    public GameObject removeButton;

    public void onSetScrollItem(UIScrollItem item) {
        if (item.Index < Character.Count) {
            aurora.SetActive(true);
            lockSprite.SetActive(false);
            character.gameObject.SetActive(true);
        } else {
            aurora.SetActive(false);
            lockSprite.SetActive(true);
            character.gameObject.SetActive(false);
        }

        if (isCharacter(item.Index)) {
            // Killing the aurora's tweens first keeps looping tweens from stacking when the card
            // is set again.
            DOTween.Kill(aurora);
            // The Y pulse starts 0.1 s after the X pulse, so the two yoyo loops run out of phase.
            aurora.transform.DOScaleX(0.9f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutSine).SetId(aurora);
            aurora.transform.DOScaleY(1.2f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.1f).SetEase(Ease.OutSine).SetId(aurora);
            skinedPlayer.setCharacterIndex(item.Index);

            name = item.Index.ToString();

            levelText.Enable();
            levelText.SetText("lv " + Character.Get(item.Index).Level);
            button.Disable();

            removeButton.Enable();
        } else {
            levelText.Disable();
            button.Enable();
            button.spriteId = 11;
            name = "Create";
            removeButton.Disable();
        }
        transform.localScale = Vector3.one;
    }

    bool isCharacter(int index) {
        return index < Character.Count;
    }

    public void onClickScrollItem(UIScrollItem item) {
    }
}
