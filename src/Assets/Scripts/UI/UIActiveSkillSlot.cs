/*
 * One equip slot for active skills, identified by the number in its object name. It shows the
 * equipped skill's icon or an empty label. A drop from another slot swaps the two, a drop from the
 * skill list equips that skill, and dropping this slot onto nothing dequips it.
 */
using UnityEngine;

public class UIActiveSkillSlot : UIDraggableSlot {
    public TMPro.TextMeshPro emptyText;
    public tk2dSprite skill;

    public override void updateUI() {
        var skillCode = (Skill.Code)Character.Current.getSkillSlotSkill(SlotIndex);
        emptyText.gameObject.SetActive(skillCode == Skill.Code.None);
        skill.gameObject.SetActive(skillCode != Skill.Code.None);
        if (skillCode != Skill.Code.None) {
            skill.SetSprite(skillCode.ToString());
        }
    }

    protected void onClickSkill(tk2dUIItem uiItem) {
        Skill.Code skill = (Skill.Code)Character.Current.getSkillSlotSkill(SlotIndex);
        if (skill != Skill.Code.None) {
            // OnClose refreshes this slot, so changes made in the detail window show here.
            UI.Show<UISkillDetail>().setSkill(skill, Skill.Type.Active, 0).OnClose = () => updateUI();
            int count = PlayerPrefs.GetInt("TutorialActiveSkill", 0);
            // The PlayerPrefs counter limits the drag hint to the first two clicks on a filled
            // slot; an empty slot shows the hint every time.
            if (count <= 1) {
                UI.Toast(T.Message.DragDropActiveSkill);
                PlayerPrefs.SetInt("TutorialActiveSkill", ++count);
            }
        } else {
            UI.Toast(T.Message.DragDropActiveSkill);
        }
    }

    public override void onDropToNull() {
        Character.Current.dequipSkillSlot(SlotIndex);
    }

    public override void onDropHere(UIDraggableSlot button) {
        if (button is UIActiveSkillSlot) {
            UIActiveSkillSlot targetSkillSlot = (UIActiveSkillSlot)button;
            Character.Current.swapSkillSlot(targetSkillSlot.SlotIndex, SlotIndex);
        } else {
            // A non-slot source is a skill list entry, whose object name is its skill code.
            var skill = button.GetComponent<UIActiveSkill>();
            Skill.Code skillCode = Extensions.TryParse<Skill.Code>(skill.name);
            if (skillCode != Skill.Code.None) {
                // 스킬 슬롯에 이미 존재한다면 deequip
                int skillSlot = Character.Current.findSkillSlot((int)skillCode);
                if (skillSlot != -1) {
                    Character.Current.dequipSkillSlot(skillSlot);
                }
                Character.Current.equipSkillSlot(SlotIndex, (int)skillCode);
            }
        }
    }

    public override void onDropTo(UIDraggableSlot slot, bool isParent) {
    }

    public int SlotIndex {
        get {
            // Slot objects must be named with their slot index as a number.
            return name.ToInt();
        }
    }
}
