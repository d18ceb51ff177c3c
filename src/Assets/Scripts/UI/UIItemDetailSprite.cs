/*
 * Extends the base item sprite into a detail view. After the base setup it rebuilds the skill grid
 * from pooled copies of a template and shows the required level. It then shows a bullet count for
 * pistol, rifle and shotgun types, or a required-MP value for staff and wand types, and leaves
 * both rows hidden for any other type.
 */
using UnityEngine;
using TMPro;

public class UIItemDetailSprite : UIItemSprite
{
    public UIGrid itemSkillParent;
    public UIItemSkill itemSkillTemplete;

    public TextMeshPro bulletText;
    public GameObject bulletObject;

    public TextMeshPro requireLVText;

    public GameObject requireMPObject;
    public TextMeshPro requireMPText;

    public override void set(Item.Code code, int level)
    {
        base.set(code, level);
        var data = code.GetData();

        itemSkillParent.SetActive(data.HasAnySkill);
        if (data.HasAnySkill)
        {
            // Pooled children are released before cloning, so calling set again replaces the skill
            // entries instead of stacking new ones after the old.
            itemSkillParent.transform.ReleaseChildrenPool();
            foreach (var skill in data.skills)
            {
                var itemSkillUI = ObjectPool.Clone(itemSkillTemplete, null);
                itemSkillUI.set(skill.Key, skill.Value);
                itemSkillParent.add(itemSkillUI);
            }
        }
        // The grid is refreshed even when it was just deactivated for an item with no skills.
        itemSkillParent.updateGrid();

        // Both extra rows are hidden first so that at most one branch below turns one of them back
        // on.
        requireMPObject.Disable();
        bulletObject.Disable();

        requireLVText.SetText(data.RequireLevel);
        if (data.Type == Item.Type.Pistol || data.Type == Item.Type.Rifle || data.Type == Item.Type.ShotGun)
        {
            bulletObject.Enable();
            bulletText.SetText(data[level, Option.Bullets]);
        }
        else if(data.Type == Item.Type.Staff || data.Type == Item.Type.Wand)
        {
            requireMPObject.Enable();
            requireMPText.SetText(data[level, Option.RequireMP]);
        }
    }
}
