// J19-J25: the world map, a level from its start to its chests, the HUD, pause, game over and revive, played through the start program.
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Collections.Generic;
using Xunit;

public class WorldTests : PlayTest
{
	// level 1 from its first monster: both slimes, then the slime and the zombie of wave 2, shot along the ground
	static readonly string[] ClearLevel1 = { "mouse 10 -2.3 down", "wait 2", "mouse 10 -2.3 up", "mouse -10 -2.3 down", "wait 2", "mouse -10 -2.3 up", "wait 3",
		"mouse 10 -2.3 down", "wait 3", "mouse 10 -2.3 up", "mouse -10 -2.3 down", "wait 5", "mouse -10 -2.3 up", "wait 3", "screen" };

	string Db(string key) { return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(DataDir, "db.json")))[key]; }

	// a save whose first character skips the tutorial level, with these level scores
	void Seed(string scores)
	{
		Directory.CreateDirectory(DataDir);
		File.WriteAllText(Path.Combine(DataDir, "PlayerPrefs.json"), "{\"Ints\":{\"TutorialCreate\":1}}");
		File.WriteAllText(Path.Combine(DataDir, "db.json"), "{\"LevelScore\":\"" + scores + "\"}");
	}

	string[] PlayFrom(string[] start, params string[] commands) { return Screens(Play(start.Concat(commands).ToArray())); }

	[Fact]
	public void TheWorldMapShowsStarsLocksHiddenDropsAndShops()
	{
		Seed("1:1");
		var map = PlayFrom(NewGunner, "tap Room/Dungeon", "wait 1", "tap Map/3", "wait 1", "screen")[0];
		Assert.Contains("Map/1: sprite 71 button", map);
		Assert.Contains("Map/2: sprite 70 button", map);
		Assert.Contains("Map/3: sprite 64\n", map);
		Assert.Contains("Map/H1: sprite 59\n", map);
		Assert.Contains("Map/Camp: sprite Camp\n", map);
		Assert.DoesNotContain("Desert01", map);

		var db = Path.Combine(DataDir, "db.json");
		File.WriteAllText(db, File.ReadAllText(db).Replace("\"1:1\"", "\"1:1,2:3\""));
		var s = PlayFrom(new[] { "wait 3", "tap Slots/Content/0", "wait 1", "tap Room/Dungeon", "wait 1" }, "screen", "tap Map/H1", "wait 1", "screen", "tap UIDungeonDetail/Start", "wait 1", "screen");
		Assert.Contains("Map/2: sprite 73 button", s[0]);
		Assert.Contains("Map/H1: sprite 59 button", s[0]);
		Assert.Contains("Map/Camp: sprite Camp button", s[0]);
		Assert.Contains("UIDungeonDetail/Drops/Content/Drop/Sprite: sprite HeartRing", s[1]);
		Assert.Contains("\"30%\"", s[1]);
		Assert.Contains("Mountain01", s[2]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void StartingALevelShowsTheMapPlayerAndHudAndSavesTheJoystick()
	{
		var s = PlayFrom(NewGunner, "screen", "tap UIChooseJoystick/B", "wait 1", "screen", "wait 3", "key UpArrow", "wait 1.5", "screen");
		Assert.Contains("UIChooseJoystick/A: sprite JoystickA button", s[0]);
		Assert.Contains("Plain01", s[0]);
		Assert.Contains("Gunner at (0.0, -2.5) HP 120/120", s[0]);
		Assert.Contains("UIJoystick/B/Move/Attack: sprite Attack button", s[1]);
		Assert.Contains("UITop/Status/HPText: \"120 / 120\"", s[1]);
		Assert.Contains("UITutorial/Jump/Text: \"Tap to jump\"", s[1]);
		Assert.Contains("UITutorial/Jump/Text: \"Tap to jump\"", s[2]);
		Assert.Contains("\"TutorialJump\":1", File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.json")));
		Assert.Contains("Plain", s[1].Substring(s[1].IndexOf("sounds:")));
		Assert.Contains("\"JoystickType\":\"B\"", File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.json")));
		Assert.Equal("", Errors);
	}

	// also issue 8's: a level loads, its first wave spawns its monsters, and killing them all completes the level with its score saved
	[Fact]
	public void WavesSpawnAndTheClearedLevelIsGradedSavedRetriedSkippedAndLeft()
	{
		var s = PlayFrom(NewGunner, new[] { "tap UIChooseJoystick/A", "wait 1", "screen", "wait 3", "screen" }.Concat(ClearLevel1).Concat(new[] {
			"tap Chests/closed", "tap UIReward/Close", "wait 4", "tap WaveMessage/Retry", "wait 1", "screen", "tap WaveMessage/Skip", "wait 1", "screen", "tap UIReward/Close", "wait 14", "screen" }).ToArray());
		Assert.Contains("WaveMessage/Wave: \"~WAVE 1/2~\"", s[0]);
		Assert.Contains("WaveMessage/Level: \"LEVEL 1\"", s[0]);
		Assert.Equal(2, s[1].Split("BlueSlime at").Length - 1);
		Assert.Contains("WaveMessage/Wave: \"PERFECT\"", s[2]);
		Assert.DoesNotContain("HP 30/30", s[2]);
		Assert.Equal("1:3", Db("LevelScore"));
		Assert.Contains("WaveMessage/Skip: sprite Button button", s[3]);
		Assert.Contains("UIReward/Title", s[4]);
		Assert.DoesNotContain("ChestOpened", s[4]);
		Assert.DoesNotContain("Sunshine", s[4]);
		Assert.Contains("UIMain/Room/Dungeon", s[5]);
		Assert.DoesNotContain("Plain01", s[5]);
		Assert.Equal("", Errors);
	}

	// past half the perfect time the grade is 2 (GREAT), and the level keeps its best score
	[Fact]
	public void ASlowClearGradesGreatAndKeepsTheBestScore()
	{
		Seed("1:3");
		var s = PlayFrom(NewGunner.Concat(RoomToLevel1).ToArray(), "wait 3.5", "mouse 10 -2.3 down", "wait 1.5", "mouse 10 -2.3 up",
			"wait 16", "mouse -10 -2.3 down", "wait 2", "mouse -10 -2.3 up", "wait 3", "mouse 10 -2.3 down", "wait 3", "mouse 10 -2.3 up", "mouse -10 -2.3 down", "wait 5", "mouse -10 -2.3 up", "wait 1", "screen");
		Assert.Contains("WaveMessage/Wave: \"GREAT\"", s[0]);
		Assert.Equal("1:3", Db("LevelScore"));
		Assert.Equal("", Errors);
	}

	[Fact]
	public void TheHudShowsStatusAmmoAndTheBossBarAndItsButtonsWork()
	{
		Seed("2:1");
		var s = PlayFrom(NewGunner, "tap Room/Dungeon", "wait 1", "tap Map/H1", "wait 1", "tap UIDungeonDetail/Start", "wait 1", "tap UIChooseJoystick/A", "wait 3.2", "screen",
			"mouse 10 -2.3 down", "wait 0.3", "mouse 10 -2.3 up", "screen", "tap Weapons/Reload", "wait 1.2", "screen", "tap Weapons/Swap", "tap LeftAnchor/Inventory", "wait 1", "screen");
		Assert.Contains("UITop/Status/Level: \"1\"", s[0]);
		Assert.Contains("UITop/Status/HPText: \"120 / 120\"", s[0]);
		Assert.Contains("UITop/Status/MPText: \"60 / 60\"", s[0]);
		Assert.Contains("UITop/Weapons/Durability/Text: \"12 / 12\"", s[0]);
		Assert.Contains("UITop/Boss/Name: \"SLIME KING\"", s[0]);
		Assert.Contains("UITop/Boss/HPText: \"500 / 500\"", s[0]);
		Assert.DoesNotContain("Durability/Text: \"12 / 12\"", s[1]);
		Assert.DoesNotContain("Boss/HPText: \"500 / 500\"", s[1]);
		Assert.Contains("UITop/Weapons/Durability/Text: \"12 / 12\"", s[2]);
		Assert.DoesNotContain("Status/HPText: \"120 / 120\"", s[2]);
		Assert.Contains("UICharacterDetail/Title: \"CHARACTER\"", s[3]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void PauseStopsTheGameSwitchesTheJoystickAndExitsTheMap()
	{
		var s = PlayFrom(NewGunner, "tap UIChooseJoystick/A", "wait 4", "key Escape", "wait 1", "screen", "wait 2", "tap UIOption/B", "screen",
			"key Escape", "wait 1", "screen", "tap Status/Pause", "tap Pause/ExitMap", "wait 1", "screen");
		string Units(string screen) { return screen.Substring(screen.IndexOf("\nGunner at")); }
		Assert.Contains("UIOption/Title: \"Pause\"", s[0]);
		Assert.Equal(Units(s[0]), Units(s[1]));
		Assert.Contains("UIJoystick/B/Move/Jump: sprite Jump button", s[1]);
		Assert.DoesNotContain("UIOption", s[2]);
		Assert.NotEqual(Units(s[1]), Units(s[2]));
		Assert.Contains("UIMain/Room/Dungeon", s[3]);
		Assert.DoesNotContain("Gunner at", s[3]);
		Assert.Contains("\"JoystickType\":\"B\"", File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.json")));
		Assert.Equal("", Errors);
	}

	[Fact]
	public void DeathCountsDownToTownAndOneVideoRevivesOncePerRun()
	{
		// the fire button is held through the death, then Reload is tapped: the dead player neither shoots nor reloads
		var output = Play(NewGunner.Concat(new[] { "tap UIChooseJoystick/A", "wait 21.8", "mouse 4.2 -2.8 down", "wait 4", "mouse 4.2 -2.8 up", "tap UITop/Weapons/Reload", "screen",
			"tap UIGameOver/Revive", "wait 1", "screen", "wait 22", "screen", "wait 12", "screen" }).ToArray());
		var s = Screens(output);
		Assert.Contains("UITop/Weapons/Reload is covered by UI/UIGameOver/Board", output);
		Assert.Contains("UIGameOver/Title: \"GAME OVER\"", s[0]);
		Assert.Contains("UIGameOver/Revive: sprite Button button", s[0]);
		Assert.DoesNotContain("UIGameOver", s[1]);
		Assert.Contains("Gunner at (-0.5, -2.5) HP 120/120", s[1]);
		Assert.Contains("UIGameOver/ToTown/Time", s[2]);
		Assert.DoesNotContain("UIGameOver/Revive", s[2]);
		Assert.Contains("UIMain/Room/Dungeon", s[3]);
		Assert.Equal("", Errors);
	}

	// a skipped level completes with the grade it has saved
	[Fact]
	public void ChestsGiveOnePickAndOneMoreByVideo()
	{
		Seed("1:1");
		var s = PlayFrom(NewGunner.Concat(RoomToLevel1).ToArray(), "wait 1", "tap WaveMessage/Skip", "wait 1", "screen",
			"tap Chests/closed", "tap Chests/closed", "screen", "tap UIReward/OneMore", "tap Chests/closed", "screen", "tap UIReward/Close", "wait 15");
		int Count(string screen, string what) { return screen.Split(what).Length - 1; }
		Assert.Contains("WaveMessage/Wave: \"GOOD\"", s[0]);
		Assert.Equal("1:1", Db("LevelScore"));
		Assert.Equal(5, Count(s[0], "Chests/closed: button"));
		Assert.Equal(1, Count(s[1], "Chests/opened: button"));
		Assert.Contains("UIReward/OneMore: sprite Button button", s[1]);
		Assert.Equal(2, Count(s[2], "Chests/opened: button"));
		Assert.Equal(2, Count(s[2], "Chests/opened/Item/Sprite") + Count(s[2], "Chests/opened/Item/Gold"));
		Assert.Equal(Count(s[2], "Chests/opened/Item/Sprite") > 0, Db("Inventory") != "");
		Assert.Equal(Count(s[2], "Chests/opened/Item/Gold") > 0, Db("Gold") != "0");
		Assert.Equal("", Errors);
	}
}
