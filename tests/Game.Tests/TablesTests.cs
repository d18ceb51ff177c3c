// The data tables load as Init loads them, and the rules the jobs rest on answer right on the shipped data.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TablesTests : GameTest
{
	public TablesTests()
	{
		Load();
	}

	[Fact]
	public void EveryItemHasLevelsAndEveryClassItsWeapon()
	{
		foreach (Item.Code code in Enum.GetValues(typeof(Item.Code)))
			Assert.True(Item.GetData(code) == null || Item.GetData(code).MaxLevel > 0, code.ToString());
		foreach (var c in new[] { Unit.Class.Gunner, Unit.Class.Wizard, Unit.Class.Archer, Unit.Class.Thief, Unit.Class.Warrior })
			Assert.True(c.GetData().DefaultWeapon.GetData().canEquip(c), c.ToString());
	}

	[Fact]
	public void ShopListsTheItemsOfAClassAndSlot()
	{
		Item.ClearCached();
		Assert.Equal(new[] { Item.Code.USP, Item.Code.UZI, Item.Code.ShotGun, Item.Code.FlameShot }, Item.GetShopItemsForClass("Town", Unit.Class.Gunner, Item.Slot.Weapon).Select(d => d.Code));
		Assert.Equal(new[] { Item.Code.LeatherBoots }, Item.GetShopItemsForClass("Town", Unit.Class.Wizard, Item.Slot.Boots).Select(d => d.Code));
		Assert.Equal(new[] { Item.Code.AWP, Item.Code.MiniGun }, Item.GetShopItemsForClass("Camp", Unit.Class.Gunner, Item.Slot.Weapon).Select(d => d.Code));
		Assert.Empty(Item.GetShopItemsForClass("Camp", Unit.Class.Wizard, Item.Slot.Weapon));
	}

	[Fact]
	public void MonstersDropTheirItemsAndTheirLevelsItems()
	{
		Assert.Equal(new[] { "FireRing_L:20", "FireRing_E:10", "HeartRing:30" }, UnitInfo.Get(Unit.Code.SlimeKing).DropItems.Select(d => d.Code + ":" + d.Chance));
		Assert.Equal(new[] { Item.Code.IronBoots, Item.Code.FireRing }, Item.GetDropItem(Unit.Code.BlueSlime, 1).Select(d => d.Code));
		Assert.Equal(new[] { Item.Code.IronBoots }, Item.GetDropItem(Unit.Code.FlySlime, 1).Select(d => d.Code));
		Assert.Equal(new[] { Item.Code.PowerAmulet }, Item.GetDropItem(Unit.Code.Zombie, 2).Select(d => d.Code));
	}

	[Fact]
	public void ItemOptionsGoByLevelAndABlankKeepsThePreviousOne()
	{
		var usp = Item.Code.USP.GetData();
		Assert.Equal(5, usp.MaxLevel);
		Assert.Equal(14f, usp[3, Option.Damage]);
		Assert.Equal(0.3f, usp[4, Option.AttackSpeed]);
		Assert.Equal(0.25f, usp[5, Option.AttackSpeed]);
		Assert.Equal(1, Item.Code.AWP.GetData()[Skill.Code.Aim]);
		Assert.True(Item.Code.CrowPet.GetData().HasOption(Option.Fly));
	}

	[Fact]
	public void UpgradePriceAndChanceFollowTheItemsTable()
	{
		var usp = Item.Code.USP.GetData();
		Assert.Equal(200, usp.GetUpgradePrice(2));
		Assert.Equal(0.3f, usp.GetUpgradeChance(4));
		var ring = Item.Code.HeartRing.GetData();
		Assert.Equal(1200, ring.GetUpgradePrice(8));
		Assert.Equal(0.95f, ring.GetUpgradeChance(1));
		Assert.Equal(200, new ItemSlot { Code = (int)Item.Code.USP, Level = 3 }.GetSellPrice());
	}

	[Fact]
	public void SpeciesClassAndMonsterStats()
	{
		Assert.Equal(14, Unit.Species.Orc.GetData().STR);
		Assert.Equal(1.3e7f, Unit.Species.Elf.GetData().FinalEXP);
		Assert.Equal(0.1f, Unit.Species.Elf.GetData().Bonus.AttackSpeed);
		Assert.Equal("STR", Unit.Class.Warrior.GetData().MainStat);
		Assert.Equal(Item.Code.ShortSword, Unit.Class.Warrior.GetData().DefaultWeapon);
		Assert.Equal(new[] { Skill.Code.Meteor }, Unit.Class.Wizard.GetData().DefaultSkills);
		Assert.Equal(500f, UnitInfo.Get(Unit.Code.SlimeKing).MaxHP);
		Assert.Equal(Unit.Grade.Boss, UnitInfo.Get(Unit.Code.SlimeKing).Grade);
	}

	[Fact]
	public void SkillsHaveMaxLevelsValuesAndPrices()
	{
		Assert.Equal(10, Skill.GetMaxLevel(Unit.Class.Gunner, Unit.Species.Human, Skill.Code.HP));
		Assert.Equal(30f, Skill.GetValue(Unit.Class.Gunner, Unit.Species.Human, Skill.Code.HP, 3));
		Assert.Equal(0, Skill.GetMaxLevel(Unit.Class.Gunner, Unit.Species.Elf, Skill.Code.GunDamage));
		Assert.Equal(20, Skill.GetMaxLevel(Unit.Class.Wizard, Unit.Species.Elf, Skill.Code.Meteor));
		Assert.Equal(500, Skill.GetPrice(Unit.Class.Wizard, Unit.Species.Elf, Skill.Code.Meteor, 2));
		Assert.Equal(0, Skill.GetPrice(Unit.Class.Gunner, Unit.Species.Human, Skill.Code.HP));
		Assert.Equal(0, Skill.GetPrice(Unit.Class.Gunner, Unit.Species.Elf, Skill.Code.GunDamage));
		Assert.Equal(0.2f, Skill.GetData(Unit.Class.Wizard, Unit.Species.Elf, Skill.Code.Meteor)[Option.Meteors].valuePerLevel);
		Assert.Equal(new[] { Skill.Code.Haste, Skill.Code.Invisible, Skill.Code.ShadowPartner }, Skill.GetSkills(Unit.Class.Thief, Unit.Species.Orc, Skill.Type.Active).Select(i => i.code));
	}

	[Fact]
	public void EffectsReadTheirTuningByObjectName()
	{
		var tornado = new GameObject("Tornado").AddComponent<PhysicsEffect>();
		Assert.Equal(4f, EffectInfo.Get(tornado, Option.Velocity));
		Assert.Equal(0.3f, EffectInfo.Get(tornado, Option.HitTickTime, 999999));
		Assert.Equal(8f, EffectInfo.Get(new GameObject("Arrow").AddComponent<PhysicsEffect>(), Option.Velocity, 8));
	}
}
