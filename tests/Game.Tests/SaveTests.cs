// Characters, the bags, levels and the whole save outlive a run through the DB.
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
	public SaveTests()
	{
		Load();
	}

	[Fact]
	public void ACreatedCharacterIsSavedReloadedAndRemoved()
	{
		var data = Character.Get(Character.CreateCharacter(Unit.Species.Elf, Unit.Class.Wizard));
		Assert.Equal((int)Item.Code.WoodenStaff, data.getSlot((int)Item.Slot.Weapon).Code);
		Assert.Equal(1, data.getSkillLevel((int)Skill.Code.Meteor));
		Assert.Equal((int)Skill.Code.Meteor, data.getSkillSlotSkill(0));
		UserData.SaveAll();

		Character.Remove(data);
		DB.Open();
		Character.Load();
		Assert.Equal(1, Character.Count);
		Assert.Equal((int)Item.Code.WoodenStaff, Character.Get(0).getSlot((int)Item.Slot.Weapon).Code);
		Assert.Equal(1, Character.Get(0).getSkillLevel((int)Skill.Code.Meteor));

		Assert.True(Character.Remove(0));
		UserData.SaveAll();
		DB.Open();
		Character.Load();
		Assert.Equal(0, Character.Count);
	}

	[Fact]
	public void EquippingKeepsACopyAndGivesBackThePreviousItem()
	{
		var data = new CharacterData();
		var usp = new ItemSlot { Code = (int)Item.Code.USP, Level = 2 };
		Assert.True(Inventory.IsEmpty(data.equip(1, usp)));
		usp.Level = 5;
		Assert.Equal(2, data.getSlot(1).Level);
		Assert.Equal((int)Item.Code.USP, data.equip(1, new ItemSlot { Code = (int)Item.Code.UZI }).Code);
		Assert.Single(data.getAllEquippedItem());
		Assert.False(data.isEquip(8));
	}

	[Fact]
	public void BagsAddSwapRemoveAndFillUp()
	{
		Inventory.Add((int)Item.Code.USP, 1);
		Inventory.Add((int)Item.Code.LeatherBoots, 3, false);
		Inventory.Swap(0, 1);
		Assert.Equal((int)Item.Code.LeatherBoots, Inventory.Get(0).Code);
		var removed = Inventory.Remove(1);
		Assert.Equal((int)Item.Code.USP, removed.Code);
		Assert.True(Inventory.IsEmpty(Inventory.Get(1)));
		Assert.Equal(Inventory.Get(0), Inventory.FindWithCodeInBag((int)Item.Code.LeatherBoots, 0));

		for (int i = 1; i < Inventory.Size; ++i)
			Inventory.Add((int)Item.Code.USP, 1);
		Assert.False(Inventory.HasEmptySlot);
		Assert.Null(Inventory.FindEmptySlotInBag(2));
		Inventory.Gold = 1234;
		Inventory.Save();
		Inventory.Remove(5);
		Inventory.Load();
		Assert.False(Inventory.HasEmptySlot);
		Assert.Equal(1234, Inventory.Gold);
	}

	[Fact]
	public void AnUpgradeRollsAgainstTheTablesChanceAndPrice()
	{
		var slot = new ItemSlot { Code = (int)Item.Code.USP, Level = 1 };
		Inventory.Gold = 99;
		Assert.Equal(Item.UpgradeResult.NotEnoughMoney, slot.SimulationUpgrade());
		Inventory.Gold = slot.GetUpgradePrice();
		int up = 0;
		for (int i = 0; i < 1000; ++i)
		{
			var result = slot.SimulationUpgrade();
			Assert.NotEqual(Item.UpgradeResult.LevelDown, result);
			up += result == Item.UpgradeResult.LevelUp ? 1 : 0;
		}
		Assert.InRange(up, 850, 950);
		slot.Level = 5;
		Assert.Equal(Item.UpgradeResult.AleadyMaxLevel, slot.SimulationUpgrade());
	}

	[Fact]
	public void LevelsKeepTheBestScoreAndOpenTheNext()
	{
		LevelManager.LoadRequire();
		Assert.True(LevelManager.IsUnlock(1));
		Assert.False(LevelManager.IsUnlock(2));
		LevelManager.SetScore(1, 2);
		LevelManager.SetScore(1, 1);
		Assert.Equal(2, LevelManager.GetScore(1));
		Assert.True(LevelManager.IsUnlock(2));
		Assert.False(LevelManager.IsUnlock(LevelManager.StringToLevel("H1")));
		LevelManager.SetScore(2, 3);
		Assert.True(LevelManager.IsUnlock(LevelManager.StringToLevel("H1")));
		LevelManager.Save();
		DB.Save();
		DB.Open();
		LevelManager.Load();
		Assert.Equal(3, LevelManager.GetScore(2));
	}

	[Fact]
	public void TheWholeSaveTravelsAsBase64URL()
	{
		Inventory.Gold = 777;
		Inventory.Save();
		DB.PlayTime = 42;
		var cloud = DB.ToBase64URL();
		Inventory.Gold = 1;
		Inventory.Save();
		DB.PlayTime = 1;
		DB.SetBase64URL(cloud);
		DB.Open();
		Inventory.Load();
		Assert.Equal(777, Inventory.Gold);
		Assert.Equal(42, DB.PlayTime);
	}
}
