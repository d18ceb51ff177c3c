/*
 * Shows one item option as a line of text with its current value, plus a next-value label that
 * stays hidden until showUpgradeValue places it to the right and recentres the pair. set must be
 * called first because it stores canUpgrade and resets the label and anchor; hideUpgradeValue
 * undoes the placement.
 */
using UnityEngine;
using TMPro;

public class UIItemOption : UIGroup
{
    public Transform anchor;
    public TextMeshPro currentOptionText;
    public TextMeshPro nextOptionText;
    public GameObject nextOption;

    bool canUpgrade;

    public void set(Option option, float currentValue, bool canUpgrade, float upgradeValue)
    {
        // A "+" is added for zero or positive values, and percent options use one decimal, so
        // 0.125 shows as 12.5 percent.
        currentOptionText.text = string.Format("{0}  {1}{2}", option.ToLocalize("Option"), currentValue < 0 ? string.Empty : "+", option.IsPercent() ? currentValue.ToString("P1") : currentValue.ToString());
        nextOptionText.text = string.Format("{0}{1}", upgradeValue < 0 ? string.Empty : "+", option.IsPercent() ? upgradeValue.ToString("P1") : upgradeValue.ToString());
        this.canUpgrade = canUpgrade;
        nextOption.Disable();
        anchor.SetLocalX(0);
    }

    public void showUpgradeValue()
    {
        if (canUpgrade)
        {
            anchor.SetLocalX(0);
            nextOption.Enable();
            // The mesh is rebuilt here so bounds reflect the text written by set before the next
            // label is positioned against it.
            currentOptionText.ForceMeshUpdate();
            var window = currentOptionText.bounds;
            window.Encapsulate(currentOptionText.bounds);
            nextOption.transform.SetWorldX(currentOptionText.bounds.max.x + 0.25f);
            nextOptionText.ForceMeshUpdate();
            window.Encapsulate(nextOptionText.bounds);
            // The anchor moves left by half the next label's width plus 0.2 so the two labels sit
            // roughly centred as a pair.
            anchor.SetWorldX(anchor.position.x - nextOptionText.bounds.size.x / 2 - 0.2f);
        }
    }

    public void hideUpgradeValue()
    {
        nextOption.Disable();
        anchor.SetLocalX(0);
    }
}
