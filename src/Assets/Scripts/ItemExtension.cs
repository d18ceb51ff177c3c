/*
 * Extension helpers that look up Item.Data for an item code and use the slot's level to answer
 * upgrade, price, weapon-kind, sprite and grade questions. Every ItemSlot helper casts the slot's
 * int code back to Item.Code first.
 */
using UnityEngine;
public static class ItemExtension
{
  public static Item.Data GetData(this Item.Code code) => Item.GetData(code);

  /// <summary>
  /// Checks run in a fixed order: max level, then gold against the upgrade price, then the success
  /// roll. A failed roll falls through to the keep, drop or stash outcomes.
  /// </summary>
  public static Item.UpgradeResult SimulationUpgrade(this ItemSlot item) {
    Item.Code code = (Item.Code) item.Code;
    Item.Data data = code.GetData();
    if (data.MaxLevel <= item.Level)
      return Item.UpgradeResult.AleadyMaxLevel;
    if (Inventory.Gold < data.GetUpgradePrice(item.Level))
      return Item.UpgradeResult.NotEnoughMoney;
    // The level's upgrade chance is multiplied by 100 before it is passed to MathUtil.Chance.
    if (MathUtil.Chance(data.GetUpgradeChance(item.Level)*100))
      return Item.UpgradeResult.LevelUp;
    // The index returned by MathUtil.Chance(80, 20) picks the failure outcome.
    switch (MathUtil.Chance(80, 20)) {
      case 0:
      return Item.UpgradeResult.LevelKeep;
      case 1:
      // A level-1 item never drops below 1, so a drop result becomes a keep.
      return 1 < item.Level?Item.UpgradeResult.LevelDown:Item.UpgradeResult.LevelKeep;
      case 2:
      return Item.UpgradeResult.Stash;
    }
    return Item.UpgradeResult.LevelKeep;
  }

  public static bool IsMaxLevel(this ItemSlot item) {
    Item.Code code = (Item.Code) item.Code;
    Item.Data data = code.GetData();
    return data.MaxLevel <= item.Level;
  }

  public static int GetUpgradePrice(this ItemSlot item) {
    Item.Code code = (Item.Code)item.Code;
    Item.Data data = code.GetData();
    return data.GetUpgradePrice(item.Level);
  }

  public static float GetUpgradeChance(this ItemSlot item) {
    Item.Code code = (Item.Code)item.Code;
    Item.Data data = code.GetData();
    return data.GetUpgradeChance(item.Level);
  }

  /// <summary>
  /// The base price plus every upgrade paid to reach the current level, halved and at least 1. For
  /// example, price 100, level 3 and upgrade prices 50 and 80 give 230, and the method returns 115.
  /// </summary>
  public static int GetSellPrice(this ItemSlot item) {
    Item.Code code = (Item.Code)item.Code;
    Item.Data data = code.GetData();
    float price = data.Price;
    for( int level = item.Level, cur = 1; cur< level; cur++ )
      price += data.GetUpgradePrice(cur);
    return Mathf.Max((int)(price/2), 1);
  }

  public static bool IsMeleeWeapon(this Item.Type type) {
    switch (type) {
      case Item.Type.Sword:
      return true;
    }
    return false;
  }
  /// <summary>
  /// Any type that is not melee counts as throwing.
  /// </summary>
  public static bool IsThrowingWeapon(this Item.Type type) {
    return !type.IsMeleeWeapon();
  }

  public static void SetSprite(this tk2dBaseSprite sprite, Item.Code code) {
    sprite.SetSprite(sprite.GetSpriteID(code));
  }
  /// <summary>
  /// Looks the sprite up by the enum name first and falls back to the data's SpriteName when that
  /// id is 0 or less.
  /// </summary>
  public static int GetSpriteID(this tk2dBaseSprite sprite, Item.Code code) {
    int id = sprite.GetSpriteIdByName(code.ToString());
    if (id <= 0)
      return sprite.GetSpriteIdByName(code.GetData().SpriteName);
    return id;
  }
  /// <summary>
  /// Takes the part before the first '_' and appends the grade suffix, so "Sword_U" asked for Epic
  /// parses "Sword_E". Common, and grades not listed here, parse the bare name.
  /// </summary>
  public static Item.Code ToOtherGrade(this Item.Code code, Item.Grade grade) {
    string str = code.ToString();
    if (str.Contains("_"))
      str = str.Split(new char[] { '_' })[0];
    if (grade == Item.Grade.Common)
      return str.TryParse<Item.Code>();
    if (grade == Item.Grade.Unique)
      return (str + "_U").TryParse<Item.Code>();
    if (grade == Item.Grade.Legendary)
      return (str + "_L").TryParse<Item.Code>();
    if (grade == Item.Grade.Epic)
      return (str + "_E").TryParse<Item.Code>();
    return str.TryParse<Item.Code>();
  }
}
