/*
 * Helpers that classify 2D colliders as head, body or armor hit areas, find the Unit that owns a
 * collider, and total item-granted skill levels.
 */
using UnityEngine;

public static class UnitExtension
{
    public static bool IsHead(this Collider2D collider)
    {
        // Three tests in order: the layer, a parent named exactly Head, or a collider name
        // containing Head; a collider on another layer must have a parent transform.
        if (collider.gameObject.layer == Layer.MonsterHead) return true;            // 레이어 구별
        if (collider.transform.parent.name.Equals("Head")) return true;            // 컴포넌트 그룹 부모 구별
        if (collider.name.Contains("Head")) return true;
        return false;
    }
    public static bool IsBody(this Collider2D collider)
    {
        if (collider.gameObject.layer == Layer.MonsterBody) return true;            // 레이어 구별
        if (collider.transform.parent.name.Equals("Body")) return true;            // 컴포넌트 그룹 부모 구별
        if (collider.name.Contains("Body")) return true;
        return false;
    }
    public static bool IsArmor(this Collider2D collider)
    {
        if (collider.gameObject.layer == Layer.MonsterArmor) return true;           // 레이어 구별
        if (collider.transform.parent.name.Equals("Armor")) return true;            // 컴포넌트 그룹 부모 구별
        if (collider.name.Contains("Armor")) return true;
        return false;
    }

    public static Unit GetUnitComponent(this Collider2D collider)
    {
        Unit unit = null;

        Transform parent = collider.transform.parent;
        // Hit-area colliders sit under a Body, Head or Armor group, so the Unit is looked for on
        // that group's parent. Otherwise it is looked for on the direct parent, and as a last
        // resort on the collider's own object and its ancestors.
        if (parent.name.Equals("Body") || parent.name.Equals("Head") || parent.name.Equals("Armor"))
        {
            unit = parent.parent.GetComponent<Unit>();
        }
        else
        {
            unit = parent.GetComponent<Unit>();
        }
        if (unit == null)
        {
            unit = collider.transform.GetComponentInParent<Unit>();
        }
        return unit;
    }

    public static int GetItemSkillLevel(this CharacterData data, Skill.Code code)
    {
        int total = 0;

        var slotList = data.getAllEquippedItem();
        for (int i = 0; i < slotList.Count; ++i)
        {
            Item.Code itemCode = (Item.Code)slotList[i].Code;
            // Adds the level each equipped item's data gives for this skill code.
            total += Item.GetData(itemCode)[code];
        }

        return total;
    }

    public static float CalcSplashDamage(this Vector3 position, Vector3 to, float damage, float radius, float splashDamagePercent)
    {
        // For example, damage 100 and splashDamagePercent 0.3 give 30.
        return damage * splashDamagePercent;
    }

}
