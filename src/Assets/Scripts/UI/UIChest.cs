/*
 * Chest display with a closed and an opened state. Opening shows either a gold amount or an item
 * sprite named after the item code, and raises the reward with a short tween.
 */
using UnityEngine;

public class UIChest : MonoBehaviour {
    public GameObject opened;
    public GameObject closed;
    public GameObject body;
    public GameObject itemParent;
    public GameObject shunshine;

    public tk2dSprite itemSprite;
    public TMPro.TextMeshPro gold;

    public void close() {
        itemParent.SetActive(false);
        shunshine.SetActive(false);
        opened.SetActive(false);
        closed.SetActive(true);
    }

    public void open(Item.Code code, int number = 1) {
        shunshine.gameObject.SetActive(true);
        if (code == Item.Code.Gold) {
            gold.gameObject.SetActive(true);
            itemSprite.gameObject.SetActive(false);
            gold.SetText(number.ToDollar());
        } else {
            gold.gameObject.SetActive(false);
            itemSprite.gameObject.SetActive(true);
            itemSprite.SetSprite(code.ToString());
        }
        itemParent.SetActive(true);
        opened.gameObject.SetActive(true);
        closed.gameObject.SetActive(false);
        // Each time the chest opens, the item starts at local Y 0.1 and rises to 0.7 over 0.3 s,
        // whatever its previous position.
        itemParent.transform.SetLocalY(0.1f);
        LeanTween.moveLocalY(itemParent.gameObject, 0.7f, 0.3f).setEase(LeanTweenType.easeOutCirc);
    }
}
