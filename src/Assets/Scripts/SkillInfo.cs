using UnityEngine;

/// <summary>
/// Forwards to Skill.Init, which builds the skill tables only once.
/// </summary>
public static class SkillInfo
{

    public static void Init()
    {
        Skill.Init();

    }

}
