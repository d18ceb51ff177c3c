/*
 * Two-step upgrade button. The first click swaps the label for the current item's upgrade chance
 * and price and asks UIItemDetail for a preview. A reset restores the label and cancels that
 * preview.
 */
using UnityEngine;

public class UIUpgradeButton : UIDoubleClickButton
{
    public TMPro.TextMeshPro upgradeText;
    public TMPro.TextMeshPro chanceText;
    public TMPro.TextMeshPro priceText;

    protected override void onReset()
    {
        upgradeText.Enable();
        chanceText.Disable();
        priceText.Disable();

        UI.Find<UIItemDetail>().onCancelUpgrade();
    }

    protected override void onFirstClick()
    {
        base.onFirstClick();

        upgradeText.Disable();
        chanceText.Enable();
        priceText.Enable();

        chanceText.text = UI.Find<UIItemDetail>().Current.UpgradeChance + " %";
        priceText.text = UI.Find<UIItemDetail>().Current.UpgradePrice.ToGold();

        UI.Find<UIItemDetail>().previewUpgrade();
    }
}
