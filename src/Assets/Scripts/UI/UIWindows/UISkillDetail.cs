/*
 * Detail window for one skill: it shows the icon, the level text, and one row per option with
 * current and next values, and it levels the skill up. Passive skills cost one skill point and
 * active skills cost gold. setSkill stores the level, maximum level and price that onClickLevelUP
 * later checks. After a level-up the window rebuilds itself through setSkill, and it saves user
 * data on close only if something changed.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;

public class UISkillDetail : UIWindow
{
	public TextMeshPro explain;
	public TextMeshPro levelText;
	public tk2dSprite sprite;
	public TextMeshPro levelUpText;
	public TextMeshPro requireMPText;
	public GameObject levelUpButtonActive;
	public GameObject levelUpButtonPassive;
	public UIPrice levelUpPrice;
	public UIGrid optionParent;
	public UISkillOption optionTemplete;

	Skill.Type skillType;
	Skill.Code currentCode = Skill.Code.None;
	bool isChanged = false;
	/// <summary>
	/// These values are cached by setSkill and reused by onClickLevelUP, so setSkill must run
	/// before the button is clicked.
	/// </summary>
	EncInt maxLevel;
	EncInt price;
	EncInt level;

	public UISkillDetail setSkill(Skill.Code code, Skill.Type skillType, int spriteID = 0)
	{
		// Returns the previous option rows to the pool before new ones are added.
		optionParent.transform.ReleaseChildrenPool();
		this.skillType = skillType;

		// A spriteID of 0 means the sprite is looked up by the skill's code name.
		if (spriteID == 0)
		{
			sprite.SetSprite(code.ToString());
		}
		else
		{
			sprite.SetSprite(spriteID);
		}

		sprite.SetColor(255,255,255,255);

		isChanged = false;
		currentCode = code;

		level = Character.Current.getSkillLevel((int)currentCode);
		int itemSkillLevel = Character.Current.GetItemSkillLevel(currentCode);
		maxLevel = Skill.GetMaxLevel(Character.Current.Class, Character.Current.Species, code);
		title.SetText(code.ToLocalize("SkillName"));

		{
			// Rows are laid out at unit scale and the previous scale is restored afterwards;
			// UISkillOption places its text by world-space bounds, which depend on this scale.
			var currentScale = transform.localScale;
			transform.localScale = Vector3.one;
			levelUpButtonActive.Disable();
			levelUpButtonPassive.Disable();

			if (skillType == Skill.Type.Passive)
			{
				levelUpButtonPassive.Enable();
				var newOption = ObjectPool.Clone(optionTemplete, optionParent.transform);
				newOption.transform.localScale = Vector3.one;
				// Passive values use the effective level, which is the base level plus the bonus
				// level from items; the next value is for one level higher.
				float currentValue = Skill.GetValue(Character.Current.Class, Character.Current.Species, code, level + itemSkillLevel);
				float nextValue = Skill.GetValue(Character.Current.Class, Character.Current.Species, code, level + itemSkillLevel + 1);
				newOption.set(code.ToLocalize("SkillContent"), currentValue, nextValue);
			}
			else
			{
				int nextLevel = (level == 0 ? 1 : level + 1);

				// The price and the level-up button are set only below the maximum level; at the
				// maximum the button stays hidden.
				if (level < maxLevel)
				{
					price = Skill.GetPrice(Character.Current.Class, Character.Current.Species, code, nextLevel);
					levelUpPrice.Value = price;
					levelUpButtonActive.Enable();
				}

				requireMPText.SetText("MP:<#dddddd>" + GameMap.Player.skill[code][Option.RequireMP]);
				var data = Skill.GetData(Character.Current.Class, Character.Current.Species, code);

				for (int index = 0; index < data.options.Count; ++index)
				{
					if (Skill.IsHideOption(data.options[index].option))
						continue;

					var newOption = ObjectPool.Clone(optionTemplete, optionParent.transform);
					newOption.transform.localScale = Vector3.one;
					// Values grow linearly: with base 10, 2 per level, level 3 and an item bonus
					// of 1, the row shows 18 now and 20 next.
					float currentValue = data.options[index].baseValue + (level + itemSkillLevel) * data.options[index].valuePerLevel;
					float nextValue = data.options[index].baseValue + (level + itemSkillLevel + 1) * data.options[index].valuePerLevel;
					newOption.set(data.options[index].option, currentValue, nextValue);
				}
			}
			
			StringBuild.Clear();
			StringBuild.Append("<#ffffff>");
			StringBuild.Append(level);

			// An item bonus is shown in green, as in 3+1/5; with no bonus, levels of 10 or more
			// drop the spaces, as in 10/12, and lower ones read 3 / 5.
			if (0 < itemSkillLevel)
			{
				StringBuild.Append("<#55ff44>+");
				StringBuild.Append(itemSkillLevel);
				StringBuild.Append("</color>");
				StringBuild.Append("/");
			}
			else if(level >= 10)
			{
				StringBuild.Append("/");
			}
			else
			{
				StringBuild.Append(" / ");
			}

			StringBuild.Append(maxLevel);

			levelText.text = StringBuild.ToString();
			optionParent.updateGrid();

			transform.localScale = currentScale;
		}

		return this;
	}

	public void onClickLevelUP(tk2dUIItem item)
	{
		// The maximum-level check runs first, so no points or gold are taken at the maximum.
		if (maxLevel <= level)
		{
			UI.Toast(T.Message.AleadyMaxSkillLevel).audio("Error");
			return;
		}

		if (skillType == Skill.Type.Passive)
		{
			// A passive level-up needs at least one skill point and takes one.
			if(Character.Current.SkillPoint <= 0 )
			{
				UI.Toast(T.Message.NotEnoughSkillPoint).audio("Error");
				return;
			}

			UI.Find<UICharacterDetail>().updatePassiveSkillUI();
			Character.Current.SkillPoint--;
		}
		else if (skillType == Skill.Type.Active)
		{
			// An active level-up takes the price that setSkill computed for the next level.
			if (Inventory.Gold < price)
			{
				UI.Toast(T.Message.NotEnoughGold).audio("Error");
				return;
			}
			
			Inventory.Gold -= price;
		}

		Character.Current.setSkillLevel((int)currentCode, level + 1);
		// Clears the player's cached skill values so the new level takes effect.
		GameMap.Player.skill.ClearCache();
		show();
		// The current sprite id is passed back in so that any sprite set explicitly stays after
		// the rebuild.
		setSkill(currentCode, skillType, sprite.spriteId);
		UI.Find<UICharacterDetail>().updateUI();
		// Marks the window as changed so that onHide saves all user data once instead of on every
		// level-up.
		isChanged = true;
		Audio.Play("Cash");
	}

	protected override bool onHide()
	{
		if(isChanged)
		{
			UserData.SaveAll();
		}
		return base.onHide();
	}
}
