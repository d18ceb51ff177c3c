/*
 * Buy button that shows its price formatted with ToGold.
 */
using UnityEngine;

public class UIBuyButton : UIButton {
    public TMPro.TextMeshPro priceText;

    public void set(int price) {
        priceText.text = price.ToGold();
    }
}
