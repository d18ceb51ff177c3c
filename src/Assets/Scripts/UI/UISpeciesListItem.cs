/*
 * Fills one list entry with either a species preview or a class preview, toggling between the
 * species and class stat panels and the matching hand or weapon objects. The species overload sets
 * the skin's species and re-poses the Spine skeleton. The class overload reads skin.Species back
 * to combine class bonuses with species base values, so the species must already be set on the
 * skin. Both overloads rename the GameObject after the enum value and return this for chaining.
 */
using UnityEngine;

public class UISpeciesListItem : UIGroup
{
    public SkeletonAnimation spineAnimation;

    public GameObject speciesStatObject;
    public GameObject classStatObject;

    public UIGauge STR;
    public UIGauge INT;
    public UIGauge DEX;
    public UIGauge EXP;
    public TMPro.TextMeshPro speciesText;

    public PlayerSkin skin;

    public UIGauge HP;
    public UIGauge MP;
    public TMPro.TextMeshPro HPperLevel;
    public TMPro.TextMeshPro MPperLevel;

    public GameObject hand;
    public GameObject gunner;
    public GameObject archer;
    public GameObject wizard;
    public GameObject thief;

    /// <summary>
    /// Resets the skeleton to its setup pose, refreshes its cache and world transform, and then
    /// calls Update(0) so the new species skin is posed without advancing animation time. After the
    /// class is cleared to None, LateUpdate is called directly so the change shows without waiting
    /// for Unity's own LateUpdate.
    /// </summary>
    public UISpeciesListItem set(Unit.Species species)
    {
        speciesStatObject.Enable();
        classStatObject.Disable();

        hand.Enable();
        gunner.Disable();
        archer.Disable();
        wizard.Disable();
        thief.Disable();

        skin.Species = species;
        spineAnimation.Skeleton.SetToSetupPose();
        spineAnimation.Skeleton.UpdateCache();
        spineAnimation.Skeleton.UpdateWorldTransform();
        spineAnimation.Skeleton.Update(0);

        skin.Class = Unit.Class.None;
        spineAnimation.LateUpdate();

        // The first argument is the gauge maximum, in the same order as UITop.setHP, so a stat of
        // 15 fills the bar completely.
        STR.set(15, UnitInfo.GetData(species).STR);
        INT.set(15, UnitInfo.GetData(species).INT);
        DEX.set(15, UnitInfo.GetData(species).DEX);

        var exp = UnitInfo.GetData(species).FinalEXP;

        // These are exact float comparisons against three FinalEXP values, which map to fills of
        // 1, 0.5 and 0.1 with a difficulty label. Any other value leaves the EXP gauge as it was.
        // Example: 1.3e7 gives a half-filled gauge reading NORMAL.
        if (exp == 1e7f)
        {
            EXP.set(1, false).setText("EASY");
        }
        else if (exp == 1.3e7f)
        {
            EXP.set(0.5f, false).setText("NORMAL");
        }
        else if (exp == 1.6e7f)
        {
            EXP.set(0.1f, false).setText("HARD");
        }

        speciesText.text = species.ToLocalize();
        name = species.ToString();

        return this;
    }

    /// <summary>
    /// Only the hand is hidden here, and none of the four weapon objects are disabled. A class
    /// missing from the switch, such as None, therefore leaves them in whatever state they already
    /// had.
    /// </summary>
    public UISpeciesListItem set(Unit.Class Class)
    {
        speciesStatObject.Disable();
        classStatObject.Enable();

        hand.Disable();

        switch (Class)
        {
            case Unit.Class.Gunner:
                gunner.Enable();
                break;
            case Unit.Class.Archer:
                archer.Enable();
                break;
            case Unit.Class.Wizard:
                wizard.Enable();
                break;
            case Unit.Class.Thief:
                thief.Enable();
                break;
        }

        skin.Class = Class;

        var speciesData = UnitInfo.GetData(skin.Species);

        // Totals use the class bonus plus the species base, on a 200-max HP gauge and a 100-max MP
        // gauge. Example: BonusHP 20 and BaseHP 100 show 120 of 200.
        HP.set(200, UnitInfo.GetData(Class).BonusHP + speciesData.BaseHP);
        MP.set(100, UnitInfo.GetData(Class).BonusMP + speciesData.BaseMP);

        // Growth per level is the class multiplier times the species stat. Example: 2 × STR 10
        // prints "20", followed by "HP / LV" coloured white by the TextMeshPro colour tag.
        HPperLevel.text = (UnitInfo.GetData(Class).HPPerStrOnLevelUp * speciesData.STR) + "<#ffffff>HP / LV";
        MPperLevel.text = (UnitInfo.GetData(Class).MPPerIntOnLevelUp * speciesData.INT) + "<#ffffff>MP / LV";

        speciesText.text = Class.ToLocalize();
        name = Class.ToString();

        return this;
    }
}
