/*
 * Fills the character stat panel from GameMap.Player and does nothing while there is no player. It
 * shows the level, experience gauge, max HP/MP and base stats with item bonuses, refreshes the
 * equip slots, and resets the tab. The label for the class's main stat is then emphasized.
 */
using UnityEngine;

public class UIPlayerStat : MonoBehaviour {
	
	public UITab tab;
	public TMPro.TextMeshPro
		level,
		hp,
		mp,
		str,
		wiz,
		dex,
		skillPoint,
		strLabel,
		wizLabel,
		dexLabel;

	public UIGauge exp;
	public UIItemEquipSlot[] itemSlots;
	

	public void updateUI()
	{
		if(GameMap.Player == null)
		{
			return;
		}
		// The skill cache is cleared first so the derived values below are recomputed.
		GameMap.Player.skill.ClearCache();

		level.SetText(GameMap.Player.Level);
		exp.set(GameMap.Player.NextEXP, GameMap.Player.EXP);

		hp.SetText((int)GameMap.Player.MaxHP);
		mp.SetText((int)GameMap.Player.MaxMP);
		
		int strPlus = (int)GameMap.Player.item[Option.STR];
		str.SetText(GameMap.Player.STR);
		// Bonuses are added only when positive: STR 12 with +3 from items shows "12+3".
		if(0 < strPlus) str.text += "+"+strPlus;
		
		int wizPlus = (int)GameMap.Player.item[Option.INT];
		wiz.SetText(GameMap.Player.INT);
		if(0 < wizPlus) wiz.text += "+"+wizPlus;
		
		int dexPlus = (int)GameMap.Player.item[Option.DEX];
		dex.SetText(GameMap.Player.DEX);
		if(0 < dexPlus) dex.text += "+"+dexPlus;


		for(int i=0; i<itemSlots.Length; i++)
		{
			itemSlots[i].updateUI();
		}	
		
		
		// This resets the panel to its first tab.
		tab.setItem(0);
		
		

		
		var statusName = UnitInfo.GetData(GameMap.Player.Class).MainStat;
		
		// A label's GameObject name is compared to the class's MainStat, and on a match it gets
		// bold and underline.
		if(strLabel.name.Equals(statusName))
		{
			strLabel.fontStyle |= TMPro.FontStyles.Bold;
			strLabel.fontStyle |= TMPro.FontStyles.Underline;
		}
		else
		{
			// Each flag is checked before XOR, so the XOR can only clear a style, never add it.
			if ((strLabel.fontStyle & TMPro.FontStyles.Bold) == TMPro.FontStyles.Bold)         strLabel.fontStyle ^= TMPro.FontStyles.Bold;
			if ((strLabel.fontStyle & TMPro.FontStyles.Underline) == TMPro.FontStyles.Underline)         strLabel.fontStyle ^= TMPro.FontStyles.Underline;
		}
		
		if(wizLabel.name.Equals(statusName))
		{
			wizLabel.fontStyle |= TMPro.FontStyles.Bold;
			wizLabel.fontStyle |= TMPro.FontStyles.Underline;
		}
		else
		{
			if ((wizLabel.fontStyle & TMPro.FontStyles.Bold) == TMPro.FontStyles.Bold)         wizLabel.fontStyle ^= TMPro.FontStyles.Bold;
			if ((wizLabel.fontStyle & TMPro.FontStyles.Underline) == TMPro.FontStyles.Underline)         wizLabel.fontStyle ^= TMPro.FontStyles.Underline;
		}
		
		if(dexLabel.name.Equals(statusName))
		{
			dexLabel.fontStyle |= TMPro.FontStyles.Bold;
			dexLabel.fontStyle |= TMPro.FontStyles.Underline;
		}
		else 
		{
			if ((dexLabel.fontStyle & TMPro.FontStyles.Bold) == TMPro.FontStyles.Bold)         dexLabel.fontStyle ^= TMPro.FontStyles.Bold;
			if ((dexLabel.fontStyle & TMPro.FontStyles.Underline) == TMPro.FontStyles.Underline)         dexLabel.fontStyle ^= TMPro.FontStyles.Underline;
		}
		
	}

}
