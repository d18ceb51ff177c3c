using UnityEngine;

// The touch pad in play, layout "A" or "B" (children of those names), each with "Move" (buttons Left, Right, Jump, Attack),
// "SkillSlot" (a button per quick slot, named by its index) and "SwapSlot" (Swap). Its tk2dUIItems send the handlers below
// to it (down/up for the held ones, click for the others); they drive GameMap.Player as the keys and the mouse do.
public class UIJoystick : UIBase
{
    public enum Type { A, B }

    Type _type;
    int moving;
    bool attacking;

    public Type JoystickType
    {
        get { return _type; }
        set
        {
            _type = value;
            foreach (Transform layout in transform)
                if (layout.name == "A" || layout.name == "B")
                    layout.gameObject.SetActive(layout.name == value.ToString());
        }
    }

    public UIJoystick show()
    {
        gameObject.SetActive(true);
        updateSkillSlots();
        return this;
    }

    // the quick slots as the character has them: on show, and after the active skill tree changes them
    void OnEnable()
    {
        UIActiveSkillTree.OnCompleteRefresh += updateSkillSlots;
    }

    void OnDisable()
    {
        UIActiveSkillTree.OnCompleteRefresh -= updateSkillSlots;
    }

    void updateSkillSlots()
    {
        foreach (var item in GetComponentsInChildren<tk2dUIItem>(true))
            if (item.transform.parent.name == "SkillSlot")
            {
                var code = (Skill.Code)Character.Current.getSkillSlotSkill(item.name.ToInt());
                item.gameObject.SetActive(0 < code);
                var sprite = item.GetComponent<tk2dSprite>();
                if (sprite != null && 0 < code)
                    sprite.SetSprite(code.ToString());
            }
    }

    public void hide()
    {
        moving = 0;
        attacking = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        var player = GameMap.Player;
        if (GameMap.Pause || player == null || player.HP <= 0)
            return;
        if (moving != 0)
            player.move(moving * player.SpeedAbility, true);
        if (attacking)
            player.attackOrPunch(player.Direction);
    }

    public void onDownMove(tk2dUIItem item)
    {
        moving = item.name == "Left" ? -1 : 1;
    }

    public void onUpMove(tk2dUIItem item)
    {
        moving = 0;
        GameMap.Player.stopMove(true);
    }

    public void onDownJump(tk2dUIItem item)
    {
        GameMap.Player.jump(GameMap.Player.JumpAbility, true);
    }

    public void onDownAttack(tk2dUIItem item)
    {
        attacking = true;
    }

    public void onUpAttack(tk2dUIItem item)
    {
        attacking = false;
        GameMap.Player.stopAiming();
    }

    public void onClickSwap(tk2dUIItem item)
    {
        UI.Find<UITop>().onClickSwap(item);
    }

    public void onClickSkill(tk2dUIItem item)
    {
        var code = (Skill.Code)Character.Current.getSkillSlotSkill(item.name.ToInt());
        if (0 < code && GameMap.Player.skill.getLeftCoolDown(code) <= 0)
            GameMap.Player.doSkill(code);
    }
}
