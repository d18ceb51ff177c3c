using UnityEngine;

// An active skill's object: obtained from the pool under the skill's code, it starts when its owner is set.
public class ActiveSkill : MonoBehaviour, IActiveSkill
{
    Unit _owner;

    public Unit Owner
    {
        get { return _owner; }
        set
        {
            _owner = value;
            onSetOwner(value);
        }
    }

    protected virtual void onSetOwner(Unit owner)
    {
    }

    public virtual void play()
    {
    }

    protected float Get(Option option)
    {
        return Owner.skill[name.TryParse<Skill.Code>()][option];
    }
}
