/*
 * Resets the level-up text to full alpha at local y 1, floats it to y 2 over 1 s, fades it out
 * during the last 0.5 s, and keeps it hidden for the first 0.05 s.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class LevelUPEffect : Effect {
    public TextMeshPro levelupText;
    public LevelUPEffect() {
    }
    protected override void onShow() {
		base.onShow();
        levelupText.gameObject.SetActive(false);
        levelupText.SetAlpha(1f);
        levelupText.transform.SetLocalY(1f);
        levelupText.transform.DOLocalMoveY(2f, 1f).SetEase(Ease.OutCirc);
        levelupText.DOFade(0f, 0.5f).SetDelay(0.5f);
        DOVirtual.DelayedCall(0.05f, delegate
        {
            levelupText.gameObject.SetActive(true);
        });
	}
}
