/*
 * Rebuilds the active-skill panel. It returns the previous entries to the pool and clones one
 * entry from the template for each active skill of the current character's class and species. It
 * then refreshes every equip slot, lays out the grid and raises the static OnCompleteRefresh
 * event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIActiveSkillTree : MonoBehaviour {
    public UIGrid skillParent;
    public UIActiveSkill templete;
    public Transform slotParent;

    Transform parentTransform;
    UIActiveSkillSlot[] slots;

    public static event Action OnCompleteRefresh;

    public void updateUI() {
        parentTransform = skillParent.transform;
        // The equip slots are looked up once, on the first refresh, and reused afterwards.
        if (slots == null || slots.Length == 0) {
            slots = slotParent.FindAllInChildren<UIActiveSkillSlot>();
        }
        refreshSkillTree();
    }

    void refreshSkillTree() {
        parentTransform.ReleaseChildrenPool();
        List<Skill.Info> skills = Skill.GetSkills(Character.Current.Class, Character.Current.Species, Skill.Type.Active);
        for (int i = 0; i < skills.Count; ++i) {
            Skill.Info s = skills[i];
            UIActiveSkill ui = templete.Clone<UIActiveSkill>(parentTransform);
            ui.setSkill(s.code, Character.Current.getSkillLevel((int)s.code), s.maxLevel, Character.Current.GetItemSkillLevel(s.code));
        }
        for (int i = 0; i < slots.Length; ++i) {
            slots[i].updateUI();
        }
        skillParent.updateGrid();

        if (OnCompleteRefresh != null) {
            OnCompleteRefresh();
        }
    }
}
