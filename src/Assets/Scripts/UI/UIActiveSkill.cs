/*
 * One entry in the active-skill list: it shows a skill's icon and level, marks the skill equipped
 * when a slot holds it, and opens the detail window on click.
 */
using UnityEngine;

public class UIActiveSkill : UISkill {
    public UIDraggableSlot draggableSlot;

    public TMPro.TextMeshPro equipText;

    Skill.Code code;

    public void setSkill(Skill.Code code, int level, int maxLevel, int itemLevel) {
        this.code = code;

        // The object name is the skill code, and onClickSkill and the skill slots parse it back.
        name = code.ToString();

        setLevel(level, maxLevel, itemLevel);

        skill.SetSprite(code.ToString());
        equipText.gameObject.SetActive(Character.Current.findSkillSlot((int)code) != -1);
        // Unlearned skills (level 0) are drawn black and cannot be dragged.
        if (level == 0) {
            draggableSlot.IsLockDrag = true;
            skill.SetColor(0, 0, 0, 255);
        } else {
            draggableSlot.IsLockDrag = false;
            skill.SetColor(255, 255, 255, 255);
        }
    }

    public override void onClickSkill(tk2dUIItem item) {
        Skill.Code skillCode = Extensions.TryParse<Skill.Code>(item.name);
        if (skillCode != Skill.Code.None) {
            UI.Show<UISkillDetail>().setSkill(skillCode, Skill.Type.Active, 0);
        }
    }
}
