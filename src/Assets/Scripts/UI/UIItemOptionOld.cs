/*
 * Option row with a board, icon and name. setCurrent writes the name and current value, picks the
 * icon by the option's name, and sets a name colour and board sprite by grade. When the next value
 * differs from the current one, the upgrade label shows the Upgrade text, then flips to the new
 * value. Otherwise it shows MAX at maximum level, or nothing. EnableUpgradeLabel shows or hides
 * that label.
 */
using UnityEngine;

public class UIItemOptionOld : UIGroup
{
    public tk2dSprite icon;
    public tk2dSprite board;
    public TMPro.TextMeshPro optionName;
    public TMPro.TextMeshPro currentValue;
    public TMPro.TextMeshPro upgradeValue;

    void Start()
    {
    }

    void Update()
    {
    }

    public void setCurrent(Option option, float currentValue, float upgradeValue, Item.Grade grade, bool isMaxLevel, float upgradeValueShowDelay = 0.5f)
    {
        // The display name comes from the enum member name, split by UpperToSpace and then
        // upper-cased.
        optionName.text = option.ToString().UpperToSpace().ToUpper();
        if (OptionExtension.IsPercent(option))
        {
            this.currentValue.text = currentValue.ToString("P1");
        }
        else
        {
            // Non-percent values are truncated to an int, so 12.9 shows as 12.
            this.currentValue.text = ((int)currentValue).ToString();
        }

        int iconID = icon.Collection.GetSpriteIdByName(option.ToString());
        // Only a sprite id above 0 counts as found; otherwise the icon is hidden.
        icon.gameObject.SetActive(0 < iconID);
        if(0 < iconID)
            icon.SetSprite(iconID);
        // Any grade not listed, including None, falls through to the Common colour and board.
        switch (grade)
        {
            case Item.Grade.Unique:
                optionName.color = Item.GradeColor.Unique;
                board.spriteId = 57;
                break;
            case Item.Grade.Legendary:
                optionName.color = Item.GradeColor.Legendary;
                board.spriteId = 63;
                break;
            case Item.Grade.Epic:
                optionName.color = Item.GradeColor.Epic;
                board.spriteId = 58;
                break;
            case Item.Grade.Common:
            default:
                optionName.color = Item.GradeColor.Common;
                board.spriteId = 60;
                break;
        }

        // A running flip from an earlier call is cancelled and the scale restored, so a quick
        // second call cannot leave a collapsed label or let an old callback write a stale value.
        LeanTween.cancel(this.upgradeValue.gameObject);
        this.upgradeValue.transform.SetScaleY(1);
        if (currentValue != upgradeValue)
        {
            this.upgradeValue.SetText(T.UI.Upgrade);
            // After the delay the label collapses to zero height over 0.15s, takes the upgrade
            // value in the same format as the current value, then expands back over 0.15s.
            LeanTween.scaleY(this.upgradeValue.gameObject, 0, 0.15f).setEase(LeanTweenType.easeInCubic).setDelay(upgradeValueShowDelay).setOnComplete(() =>
            {
                if (OptionExtension.IsPercent(option))
                {
                    this.upgradeValue.text = upgradeValue.ToString("P1");
                }
                else
                {
                    this.upgradeValue.text = ((int)upgradeValue).ToString();
                }
                LeanTween.scaleY(this.upgradeValue.gameObject, 1, 0.15f).setEase(LeanTweenType.easeOutCubic);
            });
        }
        else if (isMaxLevel)
        {
            this.upgradeValue.SetText("MAX");
        }
        else
        {
            this.upgradeValue.SetText(string.Empty);
        }
    }

    public bool EnableUpgradeLabel
    {
        // activeInHierarchy stays false while any parent is inactive, even right after setting
        // this to true.
        get { return this.upgradeValue.gameObject.activeInHierarchy; }
        set
        {
            this.upgradeValue.gameObject.SetActive(value);
        }
    }
}
