// J14-J18: the character detail in play (the HUD's bag button): stats, bags, drag and drop, passive and active skills.
using System;
using UnityEngine;
using Xunit;

public class CharacterTests : PlayTest
{
	// The save holds one character made by the game's own calls; the player starts level 1 with it and opens the bag.
	void Seed(Unit.Species species, Unit.Class cls, Action<CharacterData> edit)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
		ItemInfo.Init();
		UnitInfo.Init();
		SkillInfo.Init();
		DB.Open();
		Inventory.Load();
		LevelManager.Load();
		ItemCollection.Load();
		Character.Load();
		edit(Character.Get(Character.CreateCharacter(species, cls)));
		UserData.SaveAll();
	}

	static readonly string[] OpenBag = { "wait 3", "tap Content/0", "wait 2", "tap Room/Dungeon", "wait 1", "tap Map/1", "wait 3", "tap UIChooseJoystick/A", "wait 1", "tap LeftAnchor/Inventory", "wait 1" };

	[Fact]
	public void Explore()
	{
		Seed(Unit.Species.Elf, Unit.Class.Gunner, c =>
		{
			c.Level = 3; c.SkillPoint = 2;
			Inventory.Gold = 500;
			Inventory.Add((int)Item.Code.PowerAmulet, 1);
			Inventory.Add((int)Item.Code.UZI, 1);
			Inventory.Add((int)Item.Code.FlameShot, 1);
			Inventory.Add((int)Item.Code.WoodenStaff, 1);
			Inventory.Add((int)Item.Code.IronBoots, 1);
			Inventory.Add((int)Item.Code.LeatherBoots, 1);
		});
		foreach (var f in System.IO.Directory.GetFiles(DataDir)) System.IO.File.Copy(f, "/tmp/jc/seed/" + System.IO.Path.GetFileName(f), true);
	}
}
