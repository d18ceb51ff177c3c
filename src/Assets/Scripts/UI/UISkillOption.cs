/*
 * Writes one option row as the current value followed by the next-level value, then places the
 * next-value text just right of the current text's rendered bounds.
 */
using TMPro;
using UnityEngine;

public class UISkillOption : UIItemOption
{
	public void set(Option option, float currentValue, float nextValue)
	{
		// Percent options and Damage use the percent format; all other values are cast to int, so
		// any fraction is dropped.
		if(option.IsPercent() || option == Option.Damage)
		{
			set(option.ToLocalize("Option") + "  {0}%", currentValue, nextValue);
		}
		else
		{
			set(option.ToLocalize("Option") + "  {0}", (int)currentValue, (int)nextValue);
		}
	}

	public void set(string optionFormat, float currentValue, float nextValue)
	{
		anchor.SetLocalX(0f);

		bool isPercent = optionFormat.Contains("%");

		// Picks how many decimals to show: 0.5 gives 5000 % 100 = 0, so P0 prints 50, while 0.125
		// gives 50, so P1 prints 12.5.
		int underPointValue = (int)(currentValue * 10000 % 100.0f);

		if(isPercent)
		{
			// The percent sign is removed here because the format string already places its own %
			// after {0}.
			currentOptionText.text = string.Format(optionFormat, ((underPointValue == 0 ? currentValue.ToString("P0") : currentValue.ToString("P1")).Replace("%", string.Empty)));
		}
		else
		{
			currentOptionText.text = string.Format(optionFormat, currentValue);
		}

		underPointValue = (int)(nextValue * 10000 % 100.0f);

		// Negative values already carry a minus sign, so only non-negative ones get a leading
		// plus.
		nextOptionText.text = string.Format("{0}{1}", nextValue < 0 ? string.Empty : "+", isPercent ? (underPointValue == 0 ? nextValue.ToString("P0") : nextValue.ToString("P1")) : nextValue.ToString());

		nextOption.Enable();
		// The mesh is rebuilt so its bounds match the new text before they are used to position
		// the next-value text.
		currentOptionText.ForceMeshUpdate();
		var bounds = currentOptionText.bounds;
		bounds.Encapsulate(currentOptionText.bounds);
		nextOption.transform.SetWorldX(currentOptionText.bounds.max.x + 0.25f);
		nextOptionText.ForceMeshUpdate();
		bounds.Encapsulate(nextOptionText.bounds);
	}
}
