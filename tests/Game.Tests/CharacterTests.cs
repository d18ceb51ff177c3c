// J14-J18: the character detail in play (the HUD's bag button): stats, bags, drag and drop, passive and active skills.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CharacterTests : PlayTest
{
	// The save holds one character made by the game's own calls; the player enters level 1 with it and opens the bag.
	void Seed(Unit.Species species, Unit.Class cls, Action<CharacterData> edit)
	{
		Load();
		var c = Character.Get(Character.CreateCharacter(species, cls));
		c.Level = 3;
		c.SkillPoint = 2;
		Inventory.Gold = 500;
		edit(c);
		UserData.SaveAll();
	}

	string PlayBag(params string[] commands)
	{
		return Play(new[] { "wait 3", "tap Content/0", "wait 2" }.Concat(RoomToLevel1).Concat(new[] { "wait 1", "tap LeftAnchor/Inventory", "wait 1" }).Concat(commands).ToArray());
	}

	static string[] Icons(string screen, string where) { return Regex.Matches(screen, where + "/Item: sprite (\\w+)").Select(m => m.Groups[1].Value).ToArray(); }

	[Fact]
	public void TheDetailShowsStatsWithItemBonusTellsWhatAStatGivesAndSavesOnClose()
	{
		Seed(Unit.Species.Elf, Unit.Class.Gunner, c =>
		{
			c.Exp = 40;
			Inventory.Add((int)Item.Code.PowerAmulet, 1);
		});
		var output = PlayBag("screen", "drag Content/Slot#1 Equip/Amulet", "tap Stat/DEX", "tap UITop/Weapons/Reload", "screen", "tap UICharacterDetail/Close", "wait 1", "screen");
		Assert.Contains("UITop/Weapons/Reload is covered by UI/UICharacterDetail/Board", output);
		var s = Screens(output);
		Assert.Contains("Stat/Level: \"3\"", s[0]);
		Assert.Contains("Stat/EXP/Text: \"40\"", s[0]);
		Assert.Contains("Stat/HP: \"116\"", s[0]);
		Assert.Contains("Stat/MP: \"92\"", s[0]);
		Assert.Contains("Stat/STRValue: \"8\"", s[0]);
		Assert.Contains("Stat/STRValue: \"8+1\"", s[1]);
		Assert.Contains("toast: <#2255ff>+Damage 25%, <#2255ff>+Dodge 12.5%", s[1]);
		Assert.DoesNotContain("UICharacterDetail", s[2]);
		Assert.Contains("UITop/Status/HPText", s[2]);
		Assert.Contains("Stat/STRValue: \"8+1\"", Screens(PlayBag("screen"))[0]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void TheInventoryShowsThreeBagsOf25SlotsAndTheGold()
	{
		Seed(Unit.Species.Human, Unit.Class.Gunner, c =>
		{
			Inventory.Add((int)Item.Code.UZI, 1);
			Inventory.Add((int)Item.Code.HeartRing, 1);
			Inventory.Set(25, new ItemSlot { Code = (int)Item.Code.LeatherBoots, Count = 1, Level = 1 });
		});
		var s = Screens(PlayBag("tap Tabs/PassiveSkill", "tap Tabs/Inventory", "screen", "tap Bags/2", "screen", "tap Bags/3", "screen", "tap Bags/1", "tap Content/Slot#1", "wait 1", "tap UIItemDetail/Sell", "tap UIItemDetail/Sell", "wait 1", "screen"));
		Assert.Equal(25, Regex.Matches(s[0], "Bag/Content/Slot: sprite Slot button").Count);
		Assert.Equal(new[] { "UZI", "HeartRing" }, Icons(s[0], "Bag/Content/Slot"));
		Assert.Contains("Bag/Gold/Text: \"500\"", s[0]);
		Assert.Equal(new[] { "LeatherBoots" }, Icons(s[1], "Bag/Content/Slot"));
		Assert.Empty(Icons(s[2], "Bag/Content/Slot"));
		Assert.Equal(25, Regex.Matches(s[2], "Bag/Content/Slot: sprite Slot button").Count);
		Assert.Contains("Bag/Gold/Text: \"500\"", s[2]);
		Assert.Contains("Bag/Gold/Text: \"650\"", s[3]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void DraggingSwapsEquipsUnequipsAndMovesBetweenBagsOrToastsWhyNot()
	{
		Seed(Unit.Species.Elf, Unit.Class.Gunner, c =>
		{
			foreach (var code in new[] { Item.Code.PowerAmulet, Item.Code.FlameShot, Item.Code.WoodenStaff, Item.Code.IronBoots, Item.Code.LeatherBoots })
				Inventory.Add((int)code, 1);
		});
		var s = Screens(PlayBag("drag Content/Slot#1 Content/Slot#5", "screen", "tap UIItemDetail/Close", "drag Content/Slot#5 Equip/Amulet", "drag Content/Slot#1 Equip/Boots", "screen",
			"drag Content/Slot#2 Equip/Weapon", "drag Content/Slot#3 Equip/Weapon", "drag Content/Slot#3 Equip/Helmet", "screen",
			"drag Equip/Weapon Content/Slot#3", "screen", "drag Equip/Boots Content/Slot#4", "screen",
			"drag Equip/Amulet Bags/2", "drag Content/Slot#2 Bags/3", "screen", "tap Bags/2", "screen", "tap Bags/3", "screen",
			"drag Equip/Weapon Equip/SecondWeapon", "tap UICharacterDetail/Close", "wait 1", "screen"));
		Assert.Equal(new[] { "LeatherBoots", "FlameShot", "WoodenStaff", "IronBoots", "PowerAmulet" }, Icons(s[0], "Bag/Content/Slot"));
		Assert.Equal(new[] { "USP", "LeatherBoots", "PowerAmulet" }, Icons(s[1], "Stat/Equip/\\w+"));
		Assert.Equal(new[] { "FlameShot", "WoodenStaff", "IronBoots" }, Icons(s[1], "Bag/Content/Slot"));
		Assert.Contains("toast: Your level is too low.", s[2]);
		// an equipped item is not dropped onto a bag slot whose item the character can't wear
		Assert.DoesNotContain("can't equip", s[3] + s[4]);
		foreach (var unchanged in s.Skip(2).Take(3))
			Assert.Equal(Icons(s[1], "\\w+"), Icons(unchanged, "\\w+"));
		Assert.Equal(new[] { "USP", "LeatherBoots" }, Icons(s[5], "Stat/Equip/\\w+"));
		Assert.Equal(new[] { "WoodenStaff", "IronBoots" }, Icons(s[5], "Bag/Content/Slot"));
		Assert.Equal(new[] { "PowerAmulet" }, Icons(s[6], "Bag/Content/Slot"));
		Assert.Equal(new[] { "FlameShot" }, Icons(s[7], "Bag/Content/Slot"));
		Assert.DoesNotContain("UICharacterDetail", s[8]);
		Assert.Contains("UITop/Weapons/Second/USP", s[8]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void PassiveSkillsLevelUpWithSkillPointsUnlockTheNextAndResetByVideo()
	{
		Seed(Unit.Species.Human, Unit.Class.Gunner, c => { });
		var s = Screens(PlayBag("tap Tabs/PassiveSkill", "wait 1", "screen", "tap GunnerPassiveSkill/GunDamage", "screen",
			"tap GunnerPassiveSkill/HP", "tap UISkillDetail/LevelUpPassive", "wait 1", "screen", "key Escape", "tap SkillTree/Reset", "wait 1", "screen",
			"tap GunnerPassiveSkill/ReloadSpeed", "tap UISkillDetail/LevelUpPassive", "key Escape", "tap UICharacterDetail/Close", "wait 1"));
		Assert.Contains("SkillPoint/Text: \"2\"", s[0]);
		Assert.Contains("GunnerPassiveSkill/GunDamage: sprite GunDamage\n", s[0].Replace("\r", ""));
		Assert.DoesNotContain("UISkillDetail", s[1]);
		Assert.Contains("UISkillDetail/Title: \"HP\"", s[2]);
		Assert.Contains("GunnerPassiveSkill/HP/Level: \"1 / 10\"", s[2]);
		Assert.Contains("SkillPoint/Text: \"1\"", s[2]);
		Assert.Contains("GunnerPassiveSkill/GunDamage: sprite GunDamage button", s[2]);
		Assert.Contains("SkillTree/Reset: sprite Button button", s[2]);
		Assert.Contains("GunnerPassiveSkill/HP/Level: \"0 / 10\"", s[3]);
		Assert.Contains("SkillPoint/Text: \"2\"", s[3]);
		var again = Screens(PlayBag("tap Tabs/PassiveSkill", "wait 1", "screen"))[0];
		Assert.Contains("GunnerPassiveSkill/ReloadSpeed/Level: \"1 / 5\"", again);
		Assert.Contains("GunnerPassiveSkill/HP/Level: \"0 / 10\"", again);
		Assert.Contains("SkillPoint/Text: \"1\"", again);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void ActiveSkillsLevelUpForGoldAndGoToQuickSlotsByDrag()
	{
		Seed(Unit.Species.Orc, Unit.Class.Thief, c => c.setSkillLevel((int)Skill.Code.Invisible, 1));
		var s = Screens(PlayBag("tap Tabs/ActiveSkill", "wait 1", "tap Skills/ShadowPartner", "tap UISkillDetail/LevelUpActive", "wait 1", "screen", "tap UISkillDetail/LevelUpActive", "screen", "key Escape",
			"drag Skills/Invisible Slots/1", "drag Slots/0 Slots/1", "screen", "drag Slots/0 Slots/2", "drag Slots/1 Board", "screen",
			"tap UICharacterDetail/Close", "wait 1", "screen", "tap LeftAnchor/Inventory", "wait 1", "screen"));
		Assert.Contains("Skills/ShadowPartner/Level: \"1 / 20\"", s[0]);
		Assert.Contains("UISkillDetail/LevelUpActive/Price/Text: \"500\"", s[0]);
		Assert.Contains("toast: Not enough gold.", s[1]);
		Assert.Contains("Skills/ShadowPartner/Level: \"1 / 20\"", s[1]);
		Assert.Contains("Slots/0/Skill: sprite Invisible", s[2]);
		Assert.Contains("Slots/1/Skill: sprite Haste", s[2]);
		Assert.Contains("Slots/1/Empty: \"EMPTY\"", s[3]);
		Assert.Contains("Slots/2/Skill: sprite Invisible", s[3]);
		Assert.DoesNotContain("Slots/0/Skill", s[3]);
		Assert.Contains("UIJoystick/A/SkillSlot/2: sprite Invisible button", s[4]);
		Assert.DoesNotContain("UIJoystick/A/SkillSlot/0", s[4]);
		Assert.Contains("Bag/Gold/Text: \"250\"", s[5]);
		Assert.Equal("", Errors);
	}

	// a Gunner, whose class has no active skill: its active tab offers none
	[Fact]
	public void ALevelUpWithoutSkillPointsOrAtTheTopToastsAndChangesNothing()
	{
		Seed(Unit.Species.Human, Unit.Class.Gunner, c =>
		{
			c.SkillPoint = 0;
			c.setSkillLevel((int)Skill.Code.HP, 10);
		});
		var s = Screens(PlayBag("tap Tabs/PassiveSkill", "tap GunnerPassiveSkill/HP", "tap UISkillDetail/LevelUpPassive", "screen", "key Escape",
			"tap GunnerPassiveSkill/ReloadSpeed", "tap UISkillDetail/LevelUpPassive", "screen", "key Escape", "tap Tabs/ActiveSkill", "screen"));
		Assert.Contains("toast: This skill is already at its highest level.", s[0]);
		Assert.Contains("GunnerPassiveSkill/HP/Level: \"<#66bbff>10/10\"", s[0]);
		Assert.Contains("toast: Not enough skill points.", s[1]);
		Assert.Contains("GunnerPassiveSkill/ReloadSpeed/Level: \"0 / 5\"", s[1]);
		Assert.Contains("Slots/0/Empty", s[2]);
		Assert.DoesNotContain("Skills/", s[2]);
		Assert.Equal("", Errors);
	}
}
