/*
 * Character window with three tabs: inventory with stats, the passive skill tree and the active
 * skill tree. Showing the window selects the inventory tab. updateUI refreshes only the active
 * panels and does nothing until Start has run. Hiding the window syncs the main room's skin,
 * relinks the in-game player while a game runs, and saves all user data. The stat buttons toast
 * what a stat point grants.
 */
using UnityEngine;
using System;

public class UICharacterDetail : UIWindow, UITabClickListener {
    public UIInventory uiInventory;
    public UISkillTree uiSkillTree;
    public UIPlayerStat uiPlayerStat;
    public UIActiveSkillTree uiActiveSkillTree;

    bool _started = false;

    protected override void onShow() {
        base.onShow();

        showInventory();
        updateUI();
    }

    void Start() {
        _started = true;
        updateUI();

        // This handler sits on a static event, so it runs for every drag end in the UI, not only
        // for drags inside this window.
        UIDragDrop.OnDragExit += (slot) =>
        {
            GameMap.Player.clearCachedItem();
            updateUI();
        };
    }

    public void updateUI() {
        if (_started) {
            if (uiInventory.gameObject.activeSelf) {
                uiInventory.updateUI();
            }
            if (uiPlayerStat.gameObject.activeSelf) {
                uiPlayerStat.updateUI();
            }
            if (uiSkillTree.gameObject.activeSelf) {
                updatePassiveSkillUI();
            }
            if (uiActiveSkillTree.gameObject.activeSelf) {
                uiActiveSkillTree.updateUI();
            }
        }
    }

    public void updatePassiveSkillUI() {
        uiSkillTree.updateUI();
    }

    protected override bool onHide() {
        UI.Find<UIMain>().skinedRoomPlayer.setCharacterIndex(Character.Current);
        // The in-game player is relinked only while a game runs and a player exists, and the top
        // bar is refreshed along with it.
        if (GameMap.IsPlaying && GameMap.Player != null) {
            GameMap.Player.linkData(Character.Current, false);
            UI.Find<UITop>().updateUI();
        }
        UserData.SaveAll();

        return base.onHide();
    }

    public void onClickTab(UITabItem item) {
        // Tab objects must be named Inventory, PassiveSkill or ActiveSkill; any other name
        // switches no panel but still refreshes.
        switch (item.name) {
            case "Inventory":
                showInventory();
                break;
            case "PassiveSkill":
                showPassiveSkill();
                break;
            case "ActiveSkill":
                showActiveSkill();
                break;
        }
        updateUI();
    }

    void showInventory() {
        uiInventory.gameObject.SetActive(true);
        uiPlayerStat.gameObject.SetActive(true);
        uiSkillTree.gameObject.SetActive(false);
        uiActiveSkillTree.gameObject.SetActive(false);
    }

    void showPassiveSkill() {
        uiInventory.gameObject.SetActive(false);
        uiPlayerStat.gameObject.SetActive(false);
        uiActiveSkillTree.gameObject.SetActive(false);
        uiSkillTree.gameObject.SetActive(true);
        uiSkillTree.showPassiveSkill();
    }

    void showActiveSkill() {
        uiInventory.gameObject.SetActive(false);
        uiPlayerStat.gameObject.SetActive(false);
        uiSkillTree.gameObject.SetActive(false);
        uiActiveSkillTree.gameObject.SetActive(true);
    }

    void onClickSTR(tk2dUIItem item) {
        StringBuild.Clear();
        // The damage part is added only when the clicked button's name equals the class's main
        // stat name.
        if (item.name.Equals(getCharacterMainStat())) {
            // Negative values get red and others get blue with a leading plus. The ratio is shown
            // times 100, so 0.05 is formatted as 5.
            StringBuild.Append(GameMap.Player.StatDamage < 0 ? "<#ff3333>" : "<#2255ff>+");
            StringBuild.Append(string.Format(T.Message.DamagePerStat, GameMap.Player.StatDamage * 100));
            StringBuild.Append(", ");
        }
        
        StringBuild.Append(GameMap.Player.StatDefense < 0 ? "<#ff3333>" : "<#2255ff>+");
        StringBuild.Append(string.Format(T.Message.STR, GameMap.Player.StatDefense * 100));

        UI.Toast(StringBuild.ToString());
    }

    void onClickINT(tk2dUIItem item) {
        StringBuild.Clear();
        if (item.name.Equals(getCharacterMainStat())) {
            StringBuild.Append(GameMap.Player.StatDamage < 0 ? "<#ff3333>" : "<#2255ff>+");
            StringBuild.Append(string.Format(T.Message.DamagePerStat, GameMap.Player.StatDamage * 100));
            StringBuild.Append(", ");
        }
        
        StringBuild.Append(GameMap.Player.StatMPRecovery < 0 ? "<#ff3333>" : "<#2255ff>+");
        StringBuild.Append(string.Format(T.Message.INT, GameMap.Player.StatMPRecovery * 100));

        UI.Toast(StringBuild.ToString());
    }

    void onClickDEX(tk2dUIItem item) {
        StringBuild.Clear();
        if (item.name.Equals(getCharacterMainStat())) {
            StringBuild.Append(GameMap.Player.StatDamage < 0 ? "<#ff3333>" : "<#2255ff>+");
            StringBuild.Append(string.Format(T.Message.DamagePerStat, GameMap.Player.StatDamage * 100));
            StringBuild.Append(", ");
        }
        
        StringBuild.Append(GameMap.Player.StatDodgeChance < 0 ? "<#ff3333>" : "<#2255ff>+");
        StringBuild.Append(string.Format(T.Message.DEX, GameMap.Player.StatDodgeChance * 100));

        UI.Toast(StringBuild.ToString());
    }

    /// <summary>
    /// The character's class index is cast to Unit.Class to look up its main stat name.
    /// </summary>
    string getCharacterMainStat() {
        return UnitInfo.GetData((Unit.Class)Character.Current.Class).MainStat;
    }
}
