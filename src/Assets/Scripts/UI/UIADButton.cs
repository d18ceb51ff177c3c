/*
 * Pops up a reward-video button when the main or shop window is shown, but only if an ad is ready,
 * no game is running and no cool-down is pending. The button slides and fades in and hides itself
 * after five seconds. Every way out sets a cool-down: 180 s on timeout, 300 s on close, and 60 ×
 * MathUtil.random(3, 5) seconds after a finished ad, which also adds 10000 gold and saves.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.Advertisements;

public class UIADButton : UIGroup {
    public TMPro.TextMeshPro goldText;
    public GameObject goldParent;
    Vector3 originPosition;
    bool isWaitingDelay;
    bool isMain;
    Tween tweenWaiting;

    protected override void Awake() {
        base.Awake();
        originPosition = transform.position;
        UI.Find<UIMain>().OnShow += onShowNeedGoldWindow;
        UI.Find<UIShop>().OnShow += onShowNeedGoldWindow;
    }

    void onShowNeedGoldWindow(UIWindow window) {
        // The main window triggers the button only after a game has been played.
        if (window is UIMain && !GameMap.IsPlayed) {
            return;
        }
        if (GameMap.IsPlaying) {
            return;
        }
        if (gameObject.activeSelf) {
            return;
        }
        if (AD.IsReadyVideoAD && !isWaitingDelay) {
            show();
        }
    }

    void Update() {
        if (GameMap.IsPlaying) {
            gameObject.SetActive(false);
            StopCoroutine("coHideTimer");
            isMain = false;
        }
    }

    public void show() {
        // Killing the tweens tagged with this object stops an unfinished hide, whose OnComplete
        // would otherwise deactivate the button just shown.
        DOTween.Kill(gameObject);
        gameObject.Enable();
        transform.SetWorldY(originPosition.y - 1);
        Alpha = 0;
        transform.DOMoveY(originPosition.y, 0.5f).SetEase(Ease.OutBack).SetId(gameObject);
        DOTween.To((value)=>{Alpha = value;}, 0, 1, 0.25f).SetId(gameObject);
        // Started and stopped by name, because StopCoroutine with a string only stops coroutines
        // started with that same string.
        StartCoroutine("coHideTimer");
        Audio.Play("ADButton");
    }

    public void hide() {
        transform.DOMoveY(originPosition.y - 1, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
            gameObject.SetActive(false);
        }).SetId(gameObject);

        DOTween.To((value)=>{Alpha = value;}, 1, 0, 0.25f).SetId(gameObject);
        StopCoroutine("coHideTimer");
    }

    IEnumerator coHideTimer() {
        yield return new WaitForSeconds(5f);
        hide();
        setDelay(180);
    }

    void onClickAD(tk2dUIItem item) {
        AD.ShowVideoAD((result) => {
            if (result == ShowResult.Finished) {
                hide();
                Audio.Play("Cash");
                Inventory.Gold += 10000;
                UserData.SaveAll();
                setDelay(60 * MathUtil.random(3f, 5f));
            }
        }, true, "gold");
    }

    void onClickClose(tk2dUIItem item) {
        setDelay(300);
        hide();
    }

    void setDelay(float second) {
        isWaitingDelay = true;
        // An earlier pending timer is killed first, so only the latest delay clears the flag.
        if (tweenWaiting != null) {
            tweenWaiting.Kill();
        }
        tweenWaiting = DOVirtual.DelayedCall(second, ()=>
            {
                isWaitingDelay = false;
            });
    }
}
