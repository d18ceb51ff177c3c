// J26-J35 and issue 8: fights in level 1 through the start program. The character is saved first through the game's own calls
// (class, level, gear, skills), then chosen in the room and taken to level 1 (J3, J19, J20) with joystick A; the first wave is out.
// What the screen can't show (gold, skill points) is read from the save after the run leaves the map (pause, exit map).
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FightTests : PlayTest
{
	record U(string Name, float X, float Y, float HP, float Max, string Anim);

	string[] Fight(Unit.Class cls, Action<CharacterData> setup, params string[] commands)
	{
		Load();
		while (Character.Count > 0)
			Character.Remove(0);
		setup(Character.Get(Character.CreateCharacter(Unit.Species.Human, cls)));
		UserData.SaveAll();
		var output = Play(new[] { "wait 3", "tap Slots/Content/0", "wait 1" }.Concat(RoomToLevel1).Concat(new[] { "wait 4", "screen" }).Concat(commands).ToArray());
		Assert.DoesNotContain("Exception", Errors);
		Assert.DoesNotContain("nothing to tap", output);
		return Screens(output);
	}

	static void Skill(CharacterData data, Skill.Code code, int level, int slot = -1)
	{
		data.setSkillLevel((int)code, level);
		if (0 <= slot)
			data.equipSkillSlot(slot, (int)code);
	}

	static ItemSlot Item(Item.Code code, int level = 1)
	{
		return new ItemSlot { Code = (int)code, Level = level };
	}

	static U[] Units(string screen)
	{
		return Regex.Matches(screen, @"^(\w+) at \((\S+), (\S+)\) HP (\d+)/(\d+) ?(\w*)", RegexOptions.Multiline)
			.Select(m => new U(m.Groups[1].Value, F(m, 2), F(m, 3), F(m, 4), F(m, 5), m.Groups[6].Value)).ToArray();
	}

	static float F(Match m, int i) { return float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture); }

	static U Me(string screen) { return Units(screen)[0]; }

	static U[] Monsters(string screen) { return Units(screen).Where(u => Enum.IsDefined(typeof(Unit.Code), u.Name) && u.Name != "Player").ToArray(); }

	// the monsters' HP on one side of the player (0: both), dead ones gone
	static float Life(string screen, int side = 0) { return Monsters(screen).Where(m => side == 0 || Math.Sign(m.X) == side).Sum(m => m.HP); }

	// "UITop/Status/MPText: "85 / 90"" -> 85
	static int Text(string screen, string label) { return int.Parse(Regex.Match(screen, label + ": \"(\\d+)").Groups[1].Value); }

	static string[] Shoot(int side, float seconds)
	{
		return new[] { "mouse " + 5 * side + " -2.1 down", "wait " + seconds.ToString(CultureInfo.InvariantCulture), "mouse 0 0 up", "screen" };
	}

	[Fact]
	public void J26_MovesJumpsLandsAndStaysInside()
	{
		var s = Fight(Unit.Class.Gunner, d => { }, "hold RightArrow", "wait 1", "release RightArrow", "screen", "key UpArrow", "wait 0.2", "screen",
			"wait 1", "screen", "tap Move/Jump", "wait 0.2", "screen", "hold LeftArrow", "wait 5", "release LeftArrow", "screen");
		Assert.InRange(Me(s[1]).X, 2.5f, 3.5f);
		Assert.True(Me(s[2]).Y > -2f && Me(s[4]).Y > -2f);
		Assert.Equal(-2.5f, Me(s[3]).Y);
		Assert.Equal(-6f, Me(s[5]).X);
	}

	// USP with a UZI as second gun and the AutoReload skill: shots hit and use ammo, reload refills (a tap on the HUD fires nothing),
	// swap changes guns, the second gun refills itself
	[Fact]
	public void J27_GunsShootReloadAndSwap()
	{
		var s = Fight(Unit.Class.Gunner, d => { d.equip(2, Item(global::Item.Code.UZI)); Skill(d, global::Skill.Code.AutoReload, 5); },
			Shoot(1, 1).Concat(new[] { "tap UITop/Weapons/Reload", "wait 1.5", "screen", "tap UITop/Weapons/Reload", "screen" }).Concat(Shoot(1, 1))
			.Concat(new[] { "tap UITop/Weapons/Swap", "wait 0.1", "screen" }).Concat(Shoot(-1, 1)).Concat(new[] { "wait 10", "tap UITop/Weapons/Swap", "wait 0.1", "screen" }).ToArray());
		Assert.True(Life(s[1], 1) < Life(s[0], 1));
		Assert.True(Text(s[1], "Durability/Text") < 12);
		Assert.Contains("\"12 / 12\"", s[2]);
		Assert.Contains("\"12 / 12\"", s[3]);
		Assert.Contains("Weapons/UZI: sprite UZI", s[5]);
		Assert.Contains("\"30 / 30\"", s[5]);
		Assert.True(Life(s[6], -1) < Life(s[5], -1));
		Assert.Contains("Weapons/USP: sprite USP", s[7]);
		Assert.Contains("\"12 / 12\"", s[7]);
	}

	// J27, J29: each gun and staff hits: the first weapon to the right, the second (after a swap) to the left
	[Theory]
	[InlineData(Unit.Class.Gunner, global::Item.Code.ShotGun, global::Item.Code.AWP)]
	[InlineData(Unit.Class.Gunner, global::Item.Code.FlameShot, global::Item.Code.MiniGun)]
	[InlineData(Unit.Class.Wizard, global::Item.Code.MagicalStaff, global::Item.Code.LeafStaff)]
	[InlineData(Unit.Class.Wizard, global::Item.Code.SapphireWand, global::Item.Code.RubyWand)]
	public void EachWeaponHits(Unit.Class cls, Item.Code first, Item.Code second)
	{
		var s = Fight(cls, d => { d.equip(1, Item(first)); d.equip(2, Item(second)); },
			Shoot(1, 2).Concat(new[] { "tap UITop/Weapons/Swap", "screen" }).Concat(Shoot(-1, 2)).ToArray());
		Assert.True(Life(s[1], 1) < Life(s[0], 1));
		Assert.Contains("Weapons/" + second + ": sprite " + second, s[2]);
		Assert.True(Life(s[3], -1) < Life(s[2], -1));
	}

	// an Archer with Piercing at its top: one arrow through both slimes on the left, ammo falls, reload refills it
	[Fact]
	public void J28_ArrowsFlyPierceHitAndReload()
	{
		var s = Fight(Unit.Class.Archer, d => Skill(d, global::Skill.Code.Piercing, 5), new[] { "wait 2", "hold RightArrow", "wait 1", "release RightArrow" }
			.Concat(Shoot(-1, 0.1f)).Concat(new[] { "wait 0.5", "screen", "tap UITop/Weapons/Reload", "wait 3.5", "screen" }).ToArray());
		Assert.Equal(2, Monsters(s[2]).Count(m => m.HP < 30));
		Assert.True(Text(s[1], "Durability/Text") < 20);
		Assert.Contains("\"20 / 20\"", s[3]);
	}

	[Fact]
	public void J29_SpellsSpendMPAndHit()
	{
		var s = Fight(Unit.Class.Wizard, d => { }, Shoot(1, 1));
		Assert.True(Life(s[1], 1) < Life(s[0], 1));
		Assert.True(Text(s[1], "MPText") < Text(s[0], "MPText"));
	}

	// Thief of level 30 (to outlive 40 s of slimes): shurikens hit and bleed, reload; Haste, Invisible and the shadow partner when charged
	[Fact]
	public void J30_ShurikensBleedReloadAndBuffs()
	{
		var s = Fight(Unit.Class.Thief, d => { d.Level = 30; Skill(d, global::Skill.Code.Bleeding, 5); Skill(d, global::Skill.Code.Invisible, 1, 1); Skill(d, global::Skill.Code.ShadowPartner, 1, 2); },
			Shoot(1, 0.3f).Concat(new[] { "wait 1", "screen", "tap UITop/Weapons/Reload", "wait 2.5", "screen", "wait 13", "tap SkillSlot/0", "screen",
				"wait 10", "tap SkillSlot/1", "screen", "wait 2.5", "screen", "wait 10", "tap SkillSlot/2", "wait 1", "screen" }).ToArray());
		Assert.True(0 < Life(s[1], 1) && Life(s[1], 1) < Life(s[0], 1));
		Assert.True(Life(s[2], 1) < Life(s[1], 1));
		Assert.Contains("\"10 / 10\"", s[3]);
		Assert.Contains("Haste", s[4].Substring(s[4].IndexOf("sounds:")));
		Assert.True(Me(s[5]).HP <= Me(s[6]).HP);
		Assert.Contains("ShadowPartner at", s[7]);
		Assert.DoesNotMatch("(?m)^(Haste|Invisible)$", s[7]);
	}

	// a level-30 Warrior: the combo hits; when charged, MagicArmor takes the slimes' next hits before HP falls
	[Fact]
	public void J31_TheWarriorsComboHitsAndMagicArmorGuards()
	{
		var s = Fight(Unit.Class.Warrior, d => d.Level = 30, "mouse 5 -2.1 down", "wait 2", "screen", "wait 2", "screen", "wait 2", "screen", "mouse 0 0 up",
			"wait 10", "screen", "tap SkillSlot/0", "wait 4", "screen", "wait 8", "screen");
		Assert.Equal(3, s.Skip(1).Take(3).Select(x => Me(x).Anim).Where(a => a.StartsWith("Attack")).Distinct().Count());
		Assert.True(Life(s[3], 1) < Life(s[0], 1));
		Assert.True(Me(s[4]).HP <= Me(s[5]).HP && Me(s[6]).HP < Me(s[5]).HP);
		Assert.DoesNotMatch("(?m)^MagicArmor$", s[5]);
	}

	// A level-30 Wizard with ThunderStorm in slot 1: when charged, Meteor on the first wave, then a ThunderStorm put on the second
	[Fact]
	public void J32_ActiveSkillsSpendMPAndHit()
	{
		var s = Fight(Unit.Class.Wizard, d => { d.Level = 30; Skill(d, global::Skill.Code.ThunderStorm, 1, 1); },
			"wait 11", "screen", "tap SkillSlot/0", "screen", "tap SkillSlot/0", "screen", "wait 2", "screen", "wait 4", "tap SkillSlot/1", "screen",
			"mouse 4.5 -2 down", "mouse 4.5 -2 up", "wait 0.3", "screen");
		Assert.InRange(Text(s[1], "MPText") - Text(s[2], "MPText"), 19, 21);
		Assert.Equal(Text(s[2], "MPText"), Text(s[3], "MPText"));
		Assert.True(Life(s[4]) < Life(s[1]) && Text(s[5], "MPText") < Text(s[4], "MPText"));
		Assert.Contains("MagicCircle", s[5]);
		Assert.DoesNotContain("MeteorExplosion", s[5]);
		Assert.Contains("ThunderStorm", s[6].Substring(s[6].IndexOf("sounds:")));
		Assert.True(Life(s[6], 1) < Life(s[5], 1));

		// an Archer with PowerShot in slot 1, when charged: a PowerArrow, then MultipleShot's three arrows hit the slimes at hand; no skill object stays
		s = Fight(Unit.Class.Archer, d => Skill(d, global::Skill.Code.PowerShot, 1, 1), new[] { "wait 8" }.Concat(Shoot(-1, 0.1f))
			.Concat(new[] { "wait 0.3", "screen", "tap SkillSlot/1", "wait 0.1", "screen", "wait 0.4", "tap SkillSlot/0", "wait 0.5", "screen" }).ToArray());
		Assert.InRange(Text(s[2], "MPText") - Text(s[3], "MPText"), 14, 16);
		Assert.Matches("(?m)^PowerArrow$", s[3]);
		Assert.True(Life(s[3]) < Life(s[2]));
		Assert.InRange(Text(s[3], "MPText") - Text(s[4], "MPText"), 9, 11);
		Assert.Contains("Arrow, Arrow, Arrow", s[4]);
		Assert.True(Life(s[4]) < Life(s[3]));
		Assert.DoesNotMatch("(?m)^(MultipleShot|PowerShot)$", string.Concat(s));
	}

	[Fact]
	public void J33_HitsHurtAndDeathEndsTheRun()
	{
		var s = Fight(Unit.Class.Gunner, d => { }, "wait 5", "screen", "wait 22", "screen");
		Assert.InRange(Me(s[1]).HP, 1, 119);
		Assert.Contains("HumanHurt", s[1]);
		Assert.Contains("HumanDeath", s[2]);
		Assert.Contains("\"GAME OVER\"", s[2]);
	}

	[Fact]
	public void J34_AKillGivesEXPAndALevelUp()
	{
		var s = Fight(Unit.Class.Gunner, d => d.Exp = 85, Shoot(1, 1.5f).Concat(new[] { "wait 0.5", "screen", "tap UITop/Status/Pause", "tap Pause/ExitMap" }).ToArray());
		Assert.Contains("Status/Level: \"2\"", s[1]);
		Assert.Contains("LevelUP", s[1]);
		Assert.True(Text(s[1], "HPText") < Text(s[2], "HPText"));
		Load();
		Assert.Equal(2, Character.Get(0).Level);
		Assert.Equal(1, Character.Get(0).SkillPoint);
	}

	// SlimePet of level 3 (pick-up range 2): it fetches the gold of a slime the player shot, and bites the other slime and the next wave, which the player never shoots
	[Fact]
	public void J35_ThePetFetchesGoldAndAttacks()
	{
		var s = Fight(Unit.Class.Gunner, d => d.equip(8, Item(global::Item.Code.SlimePet, 3)), Shoot(1, 1.7f).Concat(new[] { "hold RightArrow", "wait 0.95",
			"release RightArrow", "wait 2", "screen", "wait 4", "screen", "wait 10", "screen", "tap UITop/Status/Pause", "tap Pause/ExitMap" }).ToArray());
		Assert.Single(Regex.Matches(s[0], "^Pet$", RegexOptions.Multiline));
		Assert.InRange(Me(s[2]).X, 2.5f, 3f);
		Assert.True(Life(s[3]) < Life(s[2]));
		Assert.Contains("Zombie at", s[4]);
		Assert.True(Life(s[4]) < 80);
		Load();
		Assert.True(0 < Inventory.Gold);
	}

	// Issue 8: a monster hit by the player's weapon loses HP, dies and drops gold that, picked up, raises Inventory.Gold
	[Fact]
	public void AKilledMonstersGoldIsPickedUp()
	{
		var s = Fight(Unit.Class.Gunner, d => { }, Shoot(1, 1.5f).Concat(new[] { "hold RightArrow", "wait 2", "release RightArrow", "wait 1", "screen", "tap UITop/Status/Pause", "tap Pause/ExitMap" }).ToArray());
		Assert.Equal(0, Monsters(s[1]).Single(m => 0 < m.X).HP);
		Assert.Contains("Coin", s[2]);
		Load();
		Assert.True(0 < Inventory.Gold);
	}
}
