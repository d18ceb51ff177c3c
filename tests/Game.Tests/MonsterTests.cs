// J36-J38 and J41: monsters act, fall and drop loot, bosses, the co-op room.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MonsterTests : PlayTest
{
	static readonly string[] FirstLevel = NewGunner.Concat(new[] { "wait 2", "tap UIChooseJoystick/A", "wait 4" }).ToArray();

	// The save of a player whose Human Gunner has cleared levels 1 and 2; then that level, from the room's world map.
	string[] ClearedTwoLevelsThenStart(string level)
	{
		Play(FirstLevel);
		var db = Path.Combine(DataDir, "db.json");
		File.WriteAllText(db, File.ReadAllText(db).Replace("\"LevelScore\":\"\"", "\"LevelScore\":\"1:3,2:3\""));
		return new[] { "wait 3", "tap Content/0", "wait 1", "tap Room/Dungeon", "wait 1", "tap Map/" + level, "wait 1", "tap UIDungeonDetail/Start", "wait 1", "tap UIChooseJoystick/A", "wait 1" };
	}

	[Fact]
	public void AWaveFollowsRunsDashesHitsShootsAndHovers()
	{
		var commands = ClearedTwoLevelsThenStart("3").ToList();
		for (int i = 0; i < 8; i++)
			commands.AddRange(new[] { "mouse 5 -1.5 down", "wait 1.5", "mouse 5 -1.5 up", "screen", "mouse -5 -1.5 down", "wait 1.5", "mouse -5 -1.5 up", "screen" });
		var screens = Play(commands.ToArray());
		Assert.Matches(@"(PrettyThief|Worm|Zombie|FireFairy|Skeleton) at .* Move", screens);
		Assert.Matches(@"Zombie at .* Run", screens);
		Assert.Matches(@"PrettyThief at .* Dash", screens);
		Assert.Matches(@"sounds: .*MonsterAttack", screens);
		Assert.Matches(@"Gunner at .* HP \d\d/120", screens);
		Assert.Contains("\nMonsterMagicBall", screens);
		Assert.Contains(Regex.Matches(screens, @"FireFairy at \([-\d.]+, ([-\d.]+)\) HP [1-9]").Cast<Match>(), m => float.Parse(m.Groups[1].Value) > -2f);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void AKilledMonsterDropsGoldThatIsPickedUp()
	{
		var screens = Play(FirstLevel.Concat(new[] { "mouse 5 -1.5 down", "wait 1.5", "mouse 5 -1.5 up", "screen", "hold RightArrow", "wait 1.5",
			"release RightArrow", "screen", "tap UITop/LeftAnchor/Inventory", "wait 1", "tap Tabs/PassiveSkill", "tap Tabs/Inventory", "wait 0.5", "screen" }).ToArray()).Split("== ");
		Assert.Matches(@"BlueSlime at .* HP 0/30 Die", screens[1]);
		Assert.Contains("\nGold\n", screens[1]);
		Assert.Contains("Coin", screens[2]);
		Assert.Matches("Bag/Gold/Text: \"[1-9]", screens[3]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void TheBossBarShowsEmptiesAndGoes()
	{
		var commands = ClearedTwoLevelsThenStart("H1").Concat(new[] { "mouse 5 -1.5 down", "wait 2", "screen", "wait 4", "screen", "wait 34", "mouse 5 -1.5 up", "screen" });
		var screens = Play(commands.ToArray()).Split("== ");
		Assert.Contains("UITop/Boss/Name: \"SLIME KING\"", screens[1]);
		Assert.Matches(@"SlimeKing at .* HP \d+/500", screens[1]);
		var hp = Regex.Match(screens[2], "UITop/Boss/HPText: \"(\\d+) / 500\"");
		Assert.InRange(int.Parse(hp.Groups[1].Value), 1, 499);
		Assert.Matches(@"SlimeKing at .* HP 0/500", screens[3]);
		Assert.Contains("\"COMPLETE\"", screens[3]);
		Assert.DoesNotContain("UITop/Boss", screens[3]);
		Assert.Equal("", Errors);
	}
}

// What the screen cannot show: the damage and drop rules, slow on bosses, and the co-op room (nothing in the game opens it: only
// GameMap.Load(level, false) does). Each starts the start program's scenes in-process with a Human Gunner.
public class MonsterRuleTests : GameTest, IDisposable
{
	public MonsterRuleTests()
	{
		// GameMap keeps its pause and pause listeners until a map is cleared: other tests' scenes may have left them (their players gone)
		((System.Collections.IDictionary)typeof(GameMap).GetField("pauseListeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		GameMap.Pause = false;
		Game.Start();
		Game.Run("wait 3");
		Character.Choose(Character.CreateCharacter(Unit.Species.Human, Unit.Class.Gunner));
	}

	public void Dispose()
	{
		GameMap.Clear();
	}

	static Monster[] Load(string level, bool single = true)
	{
		UI.Hide<UIMain>();
		GameMap.Load(level, single);
		Game.Run("wait 0.1");
		Game.Run("tap UIChooseJoystick/A");
		Game.Run("wait 4");
		return Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Monster>() != null).Select(g => g.GetComponent<Monster>()).ToArray();
	}

	static void Hit(Monster monster, string collider, float value)
	{
		monster.takeDamage(new Damage { attacker = GameMap.Player, value = value, collider = monster.transform.Find(collider).GetComponent<Collider2D>() });
	}

	[Fact]
	public void HeadShotsHurtDoubleArmorHalfAndDefenseLess()
	{
		var slime = Load("1")[0];
		Hit(slime, "Head", 5);
		Hit(slime, "Body", 5);
		Assert.Equal(15, slime.HP);
		var skeleton = ObjectPool.Obtain("Skeleton").GetComponent<Monster>();
		skeleton.applyStat(Unit.Code.Skeleton.GetInfo());
		Hit(skeleton, "Armor", 10);
		Assert.Equal(65.5f, skeleton.HP, 3);
		// a skeleton without a HeadShot animation falls apart, its head sent off; a monster's weapon turns with its bone only while attacking
		Hit(skeleton, "Head", 100);
		Game.Run("wait 0.1");
		Assert.True(skeleton.transform.Find("Ragdoll").gameObject.activeSelf);
		Assert.True(skeleton.transform.Find("Ragdoll/Head").localPosition.y > 1f);
		Assert.True(skeleton.transform.Find("Ragdoll/Bones").localPosition.y <= 0.4f);
		Assert.False(slime.GetComponentInChildren<BoneFollower>().followBoneRotation);
	}

	[Fact]
	public void LootGoesIntoGoldAndTheBagUntilTheBagIsFull()
	{
		Unit.Code.BlueSlime.GetInfo().DropItems[0] = new Item.DropChance(Item.Code.FireRing, 100);
		var slimes = Load("1");
		Hit(slimes[0], "Body", 100);
		// a dead monster hit again dies no second time: no more gold
		int coins = Engine.Objects.Count(g => g.activeInHierarchy && g.name == "Gold");
		Hit(slimes[0], "Body", 100);
		Assert.Equal(coins, Engine.Objects.Count(g => g.activeInHierarchy && g.name == "Gold"));
		Game.Run("wait 1");
		var ring = Engine.Objects.First(g => g.activeInHierarchy && g.name == "FireRing").transform;
		Assert.Equal(GameMap.Player.transform.position.y, ring.position.y, 3);
		Game.Run(slimes[0].transform.position.x > 0 ? "hold RightArrow" : "hold LeftArrow");
		Game.Run("wait 2");
		Assert.True(Inventory.Gold > 0);
		Assert.NotNull(Inventory.FindWithCodeInBag((int)Item.Code.FireRing, 0));

		while (Inventory.HasEmptySlot)
			Inventory.Add((int)Item.Code.USP, 1);
		var second = Engine.Objects.First(g => g.activeInHierarchy && g.GetComponent<Monster>() is Monster m && 0 < m.HP).GetComponent<Monster>();
		Game.Run(second.transform.position.x > GameMap.Player.transform.position.x ? "hold RightArrow" : "hold LeftArrow");
		Game.Run("wait 1");
		Hit(second, "Body", 100);
		Game.Run("wait 3");
		Assert.Contains(T.Message.InventoryFull, UIMessage.History);
		Assert.Contains(Engine.Objects, g => g.activeInHierarchy && g.name == "FireRing");
	}

	// a pet that picks up gold takes the coins it runs over, not the items
	[Fact]
	public void APetPicksUpCoinsOnly()
	{
		Character.Current.equip(8, new ItemSlot { Code = (int)Item.Code.SlimePet, Level = 3 });
		Load("1");
		var pet = Engine.Objects.First(g => g.activeInHierarchy && g.name == "Pet").transform;
		pet.position = new Vector3(-0.8f, -2.5f, 0);
		var ring = ObjectPool.Obtain("FieldItem").GetComponent<FieldItem>();
		ring.Code = Item.Code.FireRing;
		ring.transform.position = pet.position;
		var coin = ObjectPool.Obtain("Gold").GetComponent<Gold>();
		coin.Value = 10;
		coin.transform.position = pet.position;
		Game.Run("wait 0.05");
		Assert.True(ring.gameObject.activeInHierarchy);
		Assert.Null(Inventory.FindWithCodeInBag((int)Item.Code.FireRing, 0));
		Assert.True(Inventory.Gold > 0);
	}

	// magic armor takes what it has left of a hit; a slowed player who stops stands; EXP gives every level it reaches
	[Fact]
	public void ArmorSlowAndEXPOfThePlayer()
	{
		var slime = Load("1")[0];
		var player = GameMap.Player;
		player.buff.add(Buff.MagicArmor, 10, 5);
		float hp = player.HP;
		player.takeDamage(new Damage { attacker = slime, value = 15, collider = player.GetComponentInChildren<Collider2D>() });
		Assert.Equal(hp - 5, player.HP);

		Game.Run("hold RightArrow");
		Game.Run("wait 0.3");
		player.buff.add(Buff.Slow, 5f).setOption(Option.Slow, 0.5f);
		Game.Run("wait 0.1");
		Game.Run("release RightArrow");
		Game.Run("wait 0.1");
		float x = player.transform.position.x;
		Game.Run("wait 0.5");
		Assert.Equal(x, player.transform.position.x, 3);

		player.addEXP(100000);
		Assert.True(2 < Character.Current.Level);
		Assert.True(Character.Current.Exp < ((PlayerBase)player).NextEXP);
		Assert.Equal(Character.Current.Level - 1, Character.Current.SkillPoint);
	}

	[Fact]
	public void BossesShrugOffSlow()
	{
		var slime = Load("1")[0];
		slime.buff.add(Buff.Slow, 5f).setOption(Option.Slow, 0.5f);
		Assert.True(slime.SpeedAbility < Unit.Code.BlueSlime.GetInfo().Speed);
		var boss = Load("H1")[0];
		boss.buff.add(Buff.Slow, 5f).setOption(Option.Slow, 0.5f);
		Assert.False(boss.buff.has(Buff.Slow));
		Assert.Equal(Unit.Code.SlimeKing.GetInfo().Speed, boss.SpeedAbility);
	}

	// the co-op avatar is the Gunner that PhotonCloudManager makes, and a Gunner has no active skill to send
	[Fact]
	public void TheCoopRoomMakesThePlayerSendsWhatItDoesAndMonstersFollowTheMaster()
	{
		var monsters = Load("1", false);
		var player = GameMap.Player;
		Assert.Equal(GameMode.Multiplay, GameMap.mode);
		Assert.True(player.GetComponent<PhotonView>().isMine);
		Assert.Equal(player, GameMapNetwork.GetPlayer(GameMapNetwork.GetPlayerID(player)));
		foreach (var c in new[] { "hold RightArrow", "wait 0.3", "release RightArrow", "key UpArrow", "wait 1", "mouse 5 -1.5 down", "wait 0.5", "mouse 5 -1.5 up", "wait 0.5" })
			Game.Run(c);
		Assert.Equal(new[] { "CreatePlayer", "onAttackRPC", "onJumpRPC", "onMoveStartRPC", "onMoveStopRPC" }, PhotonNetwork.Sent.Distinct().OrderBy(s => s));
		foreach (var monster in monsters.Where(m => 0 < m.HP))
		{
			Assert.Equal(GameMapNetwork.GetPlayerID(player), monster.view.Packet.TargetPlayerID);
			Assert.InRange(monster.view.Packet.X - monster.transform.position.x, -0.1f, 0.1f);
		}
	}
}
