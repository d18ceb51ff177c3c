/*
 * Item detail window. setItem fills the title, artwork, option rows, skills, sell price, level
 * labels and buttons, either for an owned item (sell, upgrade, equip) or for a shop item, where
 * the upgrade button becomes a buy button. An upgrade runs inside upgradeWindow, applies the
 * result to currentItem, saves, and refills the window. A purchase takes gold and tries to equip
 * the new item, falling back to the inventory. Callers chain the setOnComplete methods and
 * setItem; disabling the object clears the callbacks and the current item.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using TMPro;

public class UIItemDetailOld : UIWindow
{
    private Action OnCompleteSell;
    private Action OnCompleteEquip;
    private Action<bool> OnCompleteUpgrade;
    public UIGrid optionParent;
    public UIItemOptionOld optionTemplete;
    public tk2dBaseSprite sprite;
    public UISpineAnimation spineSprite;

    public GameObject sellButton;
    public TextMeshPro sellPrice;

    public GameObject upgradeButton;
    public TextMeshPro upgradeText;
    public TextMeshPro upgradePrice;

    public GameObject equipButton;

    public TextMeshPro currentLevelLabel;
    public TextMeshPro nextLevelLabel;

    public UIGrid itemSkillParent;
    public UIItemSkill itemSkillTemplete;

    public GameObject detailWindow;
    public UIItemUpgradeBoard upgradeWindow;
    public GameObject bulletObject;
    public TextMeshPro bulletCount;

    public tk2dUILayout layout;
    /// <summary>
    /// Item code from the last setItem call, read back by onClickUpgrade to look up price and data.
    /// </summary>
    EncInt code;
    /// <summary>
    /// Set only by setItem(ItemSlot); the code and data overloads leave it unchanged. Selling and
    /// upgrading an owned item act on it.
    /// </summary>
    ItemSlot currentItem;
    bool isShopItem;
    Vector3 layoutMin;
    Vector3 layoutMax;
    /// <summary>
    /// Tracks the pooled option rows so releaseUIItemOptions can return them before each rebuild
    /// and on hide.
    /// </summary>
    readonly List<UIItemOptionOld> optionList = new List<UIItemOptionOld>();

    protected override void Awake()
    {
        optionTemplete.gameObject.SetActive(false);
        itemSkillTemplete.gameObject.SetActive(false);

        // The layout's starting bounds are captured once so each setItem can restore them before
        // reshaping.
        layoutMin = layout.GetMinBounds();
        layoutMax = layout.GetMaxBounds();
    }

    protected override bool onHide()
    {
        releaseUIItemOptions();
        return base.onHide();
    }

    void OnDisable()
    {
        // Callbacks are dropped so the next opening of the window cannot fire ones set by an
        // earlier caller.
        OnCompleteEquip = OnCompleteSell = null;
        OnCompleteUpgrade = null;
        // Skill entries are only deactivated here; setItem returns them to the pool with
        // ReleaseChildrenPool.
        for (int i = 0; i < itemSkillParent.transform.childCount; i++)
        {
            itemSkillParent.transform.GetChild(i).gameObject.SetActive(false);
        }
        currentItem = null;
    }

    void releaseUIItemOptions()
    {
        for (int i = 0; i < optionList.Count; i++)
        {
            ObjectPool.Release(optionList[i].gameObject);
        }
        optionList.Clear();
    }

    public UIItemDetailOld setOnCompleteSell(Action callBack)
    {
        OnCompleteSell = callBack;
        return this;
    }

    public UIItemDetailOld setOnCompleteEquip(Action callBack)
    {
        OnCompleteEquip = callBack;
        return this;
    }

    public UIItemDetailOld setOnCompleteUpgrade(Action<bool> callBack)
    {
        OnCompleteUpgrade = callBack;
        return this;
    }

    public UIItemDetailOld setItem(ItemSlot item)
    {
        currentItem = item;
        return setItem((Item.Code)item.Code, item.Level);
    }

    public UIItemDetailOld setItem(Item.Code code, int level = 1, bool isShopItem = false)
    {
        return setItem(code.GetData(), level, isShopItem);
    }

    public UIItemDetailOld setItem(Item.Data itemData, int level = 1, bool isShopItem = false)
    {
        // Scale is forced to one while the layout and grids are built, then the saved scale is put
        // back.
        var prevScale = transform.localScale;
        transform.localScale = Vector3.one;
        detailWindow.SetActive(true);
        upgradeWindow.gameObject.SetActive(false);
        releaseUIItemOptions();

        // Level 1 is the base item, so the suffix is the level minus one: level 3 shows "Name +2".
        if (1 < level)
        {
            title.text = itemData.Name + " +" + (level - 1);
        }
        else
        {
            title.text = itemData.Name;
        }

        switch (itemData.Grade)
        {
            case Item.Grade.Unique:
                title.color = Item.GradeColor.Unique;
                break;
            case Item.Grade.Legendary:
                title.color = Item.GradeColor.Legendary;
                break;
            case Item.Grade.Epic:
                title.color = Item.GradeColor.Epic;
                break;
            case Item.Grade.Common:
            default:
                title.color = Item.GradeColor.Common;
                break;
        }

        // Pets show a Spine skeleton loaded by the item code's name; other items use a sprite
        // looked up by that same name.
        if (itemData.Slot == Item.Slot.Pet)
        {
            sprite.gameObject.SetActive(false);
            spineSprite.gameObject.SetActive(true);
            spineSprite.set(ObjectPool.GetResource<SkeletonDataAsset>(itemData.Code.ToString()));
        }
        else
        {
            sprite.gameObject.SetActive(true);
            spineSprite.gameObject.SetActive(false);
            sprite.spriteId = sprite.GetSpriteIdByName(itemData.Code.ToString());
            if (itemData.Slot == Item.Slot.Weapon)
            {
                // Weapon art is tilted by -30 degrees; everything else is upright.
                sprite.transform.SetRotationZ(-30);
            }
            else
            {
                sprite.transform.SetRotationZ(0);
            }
        }

        int maxLevel = itemData.MaxLevel;

        // isMax is worked out before clamping, so a level above the maximum still counts as max.
        bool isMax = maxLevel <= level;

        // With MaxLevel 10 and level 12, an error is logged and the window shows level 10 values.
        if (maxLevel < level)
        {
            Log.Error("Overflow item's level " + itemData.Code + "," + level);
            level = maxLevel;
        }

        // The next level never passes the maximum: at level 10 of 10 it stays 10.
        int nextLevel = Mathf.Min(maxLevel, level + 1);

        int validOptionCount = 0;
        Item.Options currentOption = itemData[level];
        // For a shop item the next options are the current ones, so each row sees equal values and
        // plays no upgrade flip.
        Item.Options nextOption = isShopItem ? currentOption : itemData[nextLevel];
        Item.Options maxOption = itemData[maxLevel];

        if (currentOption != null)
        {
            for (int i = 0; i < currentOption.Count; i++)
            {
                var option = currentOption[i].key;
                // Hidden options get no row and do not count toward validOptionCount.
                if (Item.IsHideOption(option))
                    continue;
                var optionUI = ObjectPool.Clone(optionTemplete, null);
                optionList.Add(optionUI);
                // Each row's flip delay grows with its index, 0.75 + i/10, so the third entry
                // waits 0.95s; skipped options still use up an index.
                optionUI.setCurrent(currentOption[i].key, currentOption[i].value, nextOption[currentOption[i].key], itemData.Grade, isMax, 0.75f + i / 10f);
                optionParent.add(optionUI);
                validOptionCount++;
            }
        }


        layout.SetBounds(layoutMin, layoutMax);
        // The vertical reshape amount is 3 minus the number of visible rows, capped at 1: one or
        // two rows give 1, three give 0, five give -2.
        layout.Reshape(new Vector3(0, Mathf.Min(3 - validOptionCount, 1)), Vector3.zero, true);
        optionParent.updateGrid();
        itemSkillParent.gameObject.SetActive(itemData.HasAnySkill);
        if (itemData.HasAnySkill)
        {
            itemSkillParent.transform.ReleaseChildrenPool();
            foreach (var skill in itemData.skills)
            {
                var itemSkillUI = ObjectPool.Clone(itemSkillTemplete, null);
                itemSkillUI.set(skill.Key, skill.Value);
                itemSkillParent.add(itemSkillUI);
            }
        }
        itemSkillParent.updateGrid();

        // The sell price shown is half the item price, at least 1, in currency format with a space
        // inserted after any "$": a price of 30 shows as "$ 15" where the currency symbol is "$".
        sellPrice.text = Mathf.Max(1f, itemData.Price * 0.5f).ToString("C0").Replace("$", "$ ");

        currentLevelLabel.text = "LV " + level;
        // The next label always shows level + 1, but it is hidden for shop items and at maximum
        // level.
        nextLevelLabel.text = "LV " + (level + 1);
        currentLevelLabel.gameObject.SetActive(!isShopItem);
        nextLevelLabel.gameObject.SetActive(!isShopItem && !isMax);

        // These are defaults; the branch below overrides the equip and upgrade buttons for both
        // owned and shop items.
        upgradeButton.SetActive(!isMax);
        sellButton.SetActive(!isShopItem);
        equipButton.SetActive(!isShopItem);

        // Any running price and chance cycle is stopped and the label restored to full height; the
        // cycle restarts below only for an owned item below the maximum.
        LeanTween.cancel(upgradePrice.gameObject);
        upgradePrice.transform.SetScaleY(1);
        if (!isShopItem)
        {
            equipButton.SetActive(itemData.canEquip(Character.Current.Class, Character.Current.Species));
            if (!isMax)
            {
                // The cycle starts on the chance for the next level, then alternates with that
                // level's price.
                showUpgradeChance(itemData.GetUpgradePrice(level + 1), itemData.GetUpgradeChance(level + 1));
                upgradeText.text = "UPGRADE";
                upgradeButton.SetActive(true);
            }
            else
            {
                upgradeButton.SetActive(false);
            }
        }
        else
        {
            upgradeButton.SetActive(true);
            upgradePrice.text = itemData.Price.ToString("C0").Replace("$", "$ ");
            upgradeText.text = "BUY";
        }

        // The bullet row appears for rifle and pistol types only, read at the displayed level.
        if (itemData.Type == Item.Type.Rifle || itemData.Type == Item.Type.Pistol)
        {
            bulletObject.SetActive(true);
            bulletCount.SetText(itemData[level, Option.Bullets]);
        }
        else
        {
            bulletObject.SetActive(false);
        }

        // Code and the shop flag are kept for onClickUpgrade, which works from them rather than
        // from the labels.
        code = (int)itemData.Code;
        this.isShopItem = isShopItem;
        transform.localScale = prevScale;
        return this;
    }

    public UIItemDetailOld enableEquipButton(bool value)
    {
        equipButton.SetActive(value);
        return this;
    }

    /// <summary>
    /// Shows the price, holds it for a second (the scale tween to 1 only adds the delay), collapses
    /// the label, then hands over to showUpgradeChance. The two methods call each other in a loop
    /// until the tweens on upgradePrice are cancelled.
    /// </summary>
    void showUpgradePrice(int price, float chance)
    {
        upgradePrice.text = price.ToString("C0").Replace("$", "$ ");
        LeanTween.cancel(upgradePrice.gameObject);
        upgradePrice.transform.SetScaleY(1);
        LeanTween.scaleY(upgradePrice.gameObject, 1, 0.25f).setDelay(1).setEase(LeanTweenType.easeOutCirc).setOnComplete(
            () =>
            {
                LeanTween.scaleY(upgradePrice.gameObject, 0, 0.25f).setEase(LeanTweenType.easeInCirc).setOnComplete(
                    () =>
                    {
                        showUpgradeChance(price, chance);
                    });
            });
    }

    void showUpgradeChance(int price, float chance)
    {
        // Chance shows as a whole percent, so 0.35 shows 35 percent; it expands, holds for a
        // second, collapses, then shows the price again.
        upgradePrice.text = chance.ToString("P0");
        LeanTween.scaleY(upgradePrice.gameObject, 1, 0.25f).setEase(LeanTweenType.easeOutCirc).setOnComplete(
            () =>
            {
                LeanTween.scaleY(upgradePrice.gameObject, 0, 0.25f).setDelay(1).setEase(LeanTweenType.easeInCirc).setOnComplete(
                    () =>
                    {
                        showUpgradePrice(price, chance);
                    });
            });
    }

    void onClickSell(tk2dUIItem item)
    {
        // Gold comes from the slot's own sell price, and the slot is cleared before the callback,
        // hide, save and character panel refresh run.
        Inventory.Gold += currentItem.GetSellPrice();
        currentItem.Clear();
        if (OnCompleteSell != null) OnCompleteSell();
        hide();
        UserData.SaveAll();
        UI.Find<UICharacterDetail>().updateUI();
    }

    void onClickUpgrade(tk2dUIItem item)
    {
        var itemData = ((Item.Code)(int)code).GetData();
        if (isShopItem)
        {
            // Gold is checked before inventory space, and gold is taken only once both checks
            // pass.
            if (Inventory.Gold < itemData.Price)
            {
                UI.Toast(T.Message.NotEnoughGold);
            }
            else if (!Inventory.HasEmptySlot)
            {
                UI.Toast(T.Message.InventoryFull);
            }
            else
            {
                Inventory.Gold -= itemData.Price;
                // On a purchase the item is auto-equipped if possible; the failure callback adds
                // it to the inventory instead.
                tryAutoEquip(itemData.Code, () => { }, () => Inventory.Add((int) itemData.Code, 1));
                UserData.SaveAll();
                hide();
            }
        }
        else
        {
            // Gold is checked against the current upgrade price before the progress animation
            // starts.
            if (Inventory.Gold < currentItem.GetUpgradePrice())
            {
                UI.Toast(T.Message.NotEnoughGold);
            }
            else
            {
                detailWindow.SetActive(false);
                upgradeWindow.gameObject.SetActive(true);
                upgradeWindow.showProgress(
                    () =>
                    {
                        // The level before the attempt is recorded for the result screen. Gold is
                        // taken before Level changes, so the price charged is the one for this
                        // attempt.
                        int beforeLevel = currentItem.Level;
                        var result = currentItem.SimulationUpgrade();
                        Inventory.Gold -= currentItem.GetUpgradePrice();
                        switch (result)
                        {
                            case Item.UpgradeResult.LevelUp:
                                currentItem.Level++;
                                break;
                            case Item.UpgradeResult.LevelDown:
                                currentItem.Level--;
                                break;
                            case Item.UpgradeResult.Stash:
                                // A Stash result clears the slot, and closing the result screen
                                // then hides the window instead of refilling it.
                                currentItem.Clear();
                                break;
                        }
                        upgradeWindow.showResult(itemData.Code, beforeLevel, currentItem.Level, result,
                            () =>
                            {
                                if (result == Item.UpgradeResult.Stash)
                                {
                                    hide();
                                }
                                else
                                {
                                    detailWindow.SetActive(true);
                                    upgradeWindow.gameObject.SetActive(false);
                                    // The equip button's visibility is carried over because
                                    // setItem would otherwise recompute it from class and species.
                                    var equipEnable = equipButton.activeSelf;
                                    setItem(currentItem).enableEquipButton(equipEnable);
                                }
                            });
                        // The character panel refresh and save happen as soon as the result is
                        // applied, before the result screen is closed.
                        UI.Find<UICharacterDetail>().updateUI();
                        UserData.SaveAll();
                    },
                    () =>
                    {
                        // The cancel path only swaps back to the detail view; nothing is charged
                        // or changed.
                        detailWindow.SetActive(true);
                        upgradeWindow.gameObject.SetActive(false);
                    });
            }
        }
    }

    void onClickEquip(tk2dUIItem item)
    {
    }

    void onClickUpgradeCancel(tk2dUIItem item)
    {
    }

    /// <summary>
    /// Calls onFail when class or species rules forbid the item or no suitable slot is free.
    /// Weapons never fail once allowed: an empty main slot takes the new weapon; otherwise the old
    /// main weapon moves to the second slot and any weapon already there goes to the inventory.
    /// Rings try the right slot, then the left. Any other item needs its own slot to be empty.
    /// </summary>
    void tryAutoEquip(Item.Code code, Action onComplete, Action onFail)
    {
        if (!code.GetData().canEquip(Character.Current.Class, Character.Current.Species))
        {
            onFail();
        }
        else
        {
            var slot = code.GetData().Slot;
            // The new item starts at count 1 and level 1 with a fresh unique ID, created before it
            // is known whether any slot will take it.
            ItemSlot newItem = new ItemSlot { Code = (int)code, Count = 1, Level = 1, UniqueID = Inventory.CreateUniqueID() };
            if (slot == Item.Slot.Weapon)
            {
                //	first try Weapon slot
                var index = (int) Item.Slot.Weapon;
                if (!Character.Current.isEquip(index))
                {
                    Character.Current.equip(index, newItem);
                    onComplete();
                    return;
                }

                var lastWeapon = Character.Current.dequip(index);
                var subweaponIndex = (int) Item.Slot.SecondWeapon;
                if (Character.Current.isEquip(subweaponIndex))
                {
                    var subWeapon = Character.Current.dequip(subweaponIndex);
                    // The displaced second weapon is added to the inventory by its code and level.
                    Inventory.Add(subWeapon.Code, subWeapon.Level);
                }
                Character.Current.equip(subweaponIndex, lastWeapon);
                Character.Current.equip(index, newItem);
                onComplete();
            }
            else if (slot == Item.Slot.Ring)
            {
                {
                    var index = (int) Item.Slot.RightRing;
                    if (!Character.Current.isEquip(index))
                    {
                        Character.Current.equip(index, newItem);
                        onComplete();
                        return;
                    }
                }
                {
                    var index = (int) Item.Slot.LeftRing;
                    if (!Character.Current.isEquip(index))
                    {
                        Character.Current.equip(index, newItem);
                        onComplete();
                        return;
                    }
                }
            }
            else
            {
                var index = (int) slot;
                if (!Character.Current.isEquip(index))
                {
                    Character.Current.equip(index, newItem);
                    onComplete();
                    return;
                }
            }
            onFail();
        }
    }
}
