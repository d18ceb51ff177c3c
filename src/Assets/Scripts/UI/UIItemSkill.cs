/*
 * Shows one skill icon, picked by the skill code's name, with its level as "+N".
 */
using UnityEngine;

public class UIItemSkill : UIGroup
{
    public tk2dSprite skill;
    public TMPro.TextMeshPro level;

    public void set(Skill.Code code, int level)
    {
        this.skill.SetSprite(code.ToString());
        this.level.text = "+" + level;
    }
}
