// J2-J6, J39, J40, J42: the menus, the room and the services, played through the start program.
using System;
using System.Linq;
using Xunit;

public class MenuTests : PlayTest
{
	// the first character made: it goes to level "1"; pausing there and leaving the map reaches the room
	static readonly string[] FirstCharacterToRoom = NewGunner.Concat(new[] { "wait 2", "tap UIChooseJoystick/A", "tap Status/Pause", "tap ExitMap", "wait 1" }).ToArray();

	string PlayWith(string variable, string value, params string[] commands)
	{
		Environment.SetEnvironmentVariable(variable, value);
		try { return Play(commands); }
		finally { Environment.SetEnvironmentVariable(variable, null); }
	}

	T Saved<T>(Func<T> read)
	{
		Load();
		return read();
	}

	[Fact]
	public void J2_CreateACharacter()
	{
		var s = Screens(Play("wait 3", "tap Create", "screen", "tap Human/Button", "screen", "tap UICreateCharacter/Back", "screen", "tap Orc/Button", "tap Gunner/Button", "wait 3", "screen"));
		Assert.Contains("List/Elf/SpeciesStat/DEX/Text: \"13\"", s[0]);
		Assert.Contains("List/Orc/SpeciesStat/EXP/Text: \"HARD\"", s[0]);
		Assert.Contains("\"Choose a class\"", s[1]);
		Assert.Contains("List/Gunner/ClassStat/HP/Text: \"120\"", s[1]);
		Assert.Contains("List/Thief/ClassStat/MP/Text: \"70\"", s[1]);
		Assert.Contains("List/Orc/SpeciesStat/STR/Text: \"14\"", s[2]);
		Assert.Contains("\"LEVEL 1\"", s[3]);
		Assert.Contains("Gunner at", s[3]);
		Assert.Equal("", Errors);

		var menu = Play("wait 3", "screen");
		Assert.Contains("Content/0/Level: \"lv 1\"", menu);
		Assert.Contains("Content/0/Player/Weapon/USP: sprite USP", menu);
		Assert.Contains("Content/Create", menu);
	}

	[Fact]
	public void J3_ChooseACharacterAndEnterTheRoom()
	{
		// a pet bought with the video's gold
		Play(FirstCharacterToRoom.Concat(new[] { "tap Room/Shop", "wait 1", "tap UIADButton/AD", "wait 1", "tap UIShop/Close", "tap Room/PetShop", "wait 1", "tap UIPet/Scroll/Content/Item", "tap UIItemDetail/Buy" }).ToArray());
		var s = Screens(Play("wait 3", "tap Content/0", "wait 1", "screen", "key Escape", "wait 1", "screen"));
		Assert.Contains("UIMain/Room/Player/Weapon/USP: sprite USP", s[0]);
		Assert.Contains("UIMain/Room/Player/Pet: skeleton SlimePet", s[0]);
		Assert.Contains("UIMain/Room/Dungeon", s[0]);
		Assert.DoesNotContain("UIMain/Room", s[1]);
		Assert.Contains("UIMain/Main/Slots/Content/0", s[1]);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void J4_DeleteACharacter()
	{
		Play("wait 3", "tap Create", "tap Elf/Button", "tap Wizard/Button", "wait 1");
		var s = Screens(Play("wait 3", "tap Content/0/Remove", "screen", "tap UICharacterRemove/Yes", "wait 1", "screen"));
		Assert.Contains("UICharacterRemove/Level: \"LV 1\"", s[0]);
		Assert.DoesNotContain("Content/0", s[1]);
		Assert.DoesNotContain("Content/0", Play("wait 3", "screen"));
		Assert.Equal("", Errors);
	}

	[Fact]
	public void J5_LeaveTheGame()
	{
		var s = Screens(Play("wait 3", "key Escape", "screen", "tap ExitAD/Cancel", "screen", "key Escape", "tap ExitAD/Exit", "screen"));
		Assert.Equal(2, s.Length);
		Assert.Contains("\"Quit the game?\"", s[0]);
		Assert.DoesNotContain("ExitAD", s[1]);
	}

	[Fact]
	public void J6_PlayTimeRisesOutsideTheMainMenuCloudAndOptionWindows()
	{
		// 5 s on the main menu, 5 s in character creation, 5 s in level 1, 5 s paused, 5 s in the room and its cloud window
		Play("wait 8", "tap Create", "wait 5", "tap Human/Button", "tap Gunner/Button", "wait 5", "tap UIChooseJoystick/A", "tap Status/Pause", "wait 5",
			"tap ExitMap", "wait 5", "tap Room/Save", "wait 5");
		Assert.InRange(Saved(() => DB.PlayTime), 10, 11);
	}

	[Fact]
	public void J39_CloudSaveAndLoad()
	{
		var saved = Play(FirstCharacterToRoom.Concat(new[] { "tap Room/Back", "wait 1", "tap Create", "tap Elf/Button", "tap Wizard/Button", "wait 1", "tap Room/Save", "tap UICloudSaveLoad/Next", "screen" }).ToArray());
		Assert.Contains("toast: Saved to the cloud.", saved);

		// one character fresh from creation: the cloud's two come back after a restart
		var s = Screens(Play("wait 3", "tap Content/1/Remove", "tap UICharacterRemove/Yes", "wait 1", "tap Content/0", "wait 1", "tap Room/Save", "tap UICloudSaveLoad/Next", "screen", "tap UICloudLoadComplete/Quit", "screen"));
		Assert.Single(s);
		Assert.Contains("UICloudLoadComplete/Quit/Text: \"RESTART\"", s[0]);
		Assert.Contains("Content/1/Player/Weapon/WoodenStaff", Play("wait 3", "screen"));
		Assert.Equal("", Errors);
	}

	[Fact]
	public void J39_CloudErrorsAreShown()
	{
		var toRoomAndNext = FirstCharacterToRoom.Concat(new[] { "tap Room/Save", "tap UICloudSaveLoad/Next", "screen" }).ToArray();
		Assert.Contains("toast: Network error. Try again later.", PlayWith("GAME_CLOUD", "NetworkError", toRoomAndNext));
		Assert.Contains("UICloudLoadComplete/Text: \"The cloud save needs a newer version of the game.\"", PlayWith("GAME_CLOUD", "VersionError", toRoomAndNext));
	}

	[Fact]
	public void J40_FreeGoldByVideo()
	{
		var s = Screens(Play(FirstCharacterToRoom.Concat(new[] { "tap Room/Shop", "wait 1", "screen", "tap UIADButton/AD", "wait 1", "tap UIShop/Close", "tap Room/Shop", "wait 1", "screen",
			"tap UIShop/Close", "wait 300", "tap Room/Shop", "wait 1", "screen" }).ToArray()));
		Assert.Contains("UIADButton/AD", s[0]);
		Assert.DoesNotContain("UIADButton", s[1]);
		Assert.Contains("Cash", s[1]);
		Assert.Contains("UIADButton/AD", s[2]);
		Assert.Equal(10000, Saved(() => { Inventory.Load(); return Inventory.Gold; }));
	}

	[Fact]
	public void J40_NoGoldWhenTheVideoIsSkippedOrNotReady()
	{
		var toShopAndAd = FirstCharacterToRoom.Concat(new[] { "tap Room/Shop", "wait 1", "tap UIADButton/AD", "wait 1", "screen" }).ToArray();
		var skipped = PlayWith("GAME_ADS", "skip", toShopAndAd);
		Assert.Contains("UIADButton/AD", skipped);
		Assert.DoesNotContain("Cash", skipped);
		Assert.DoesNotContain("UIADButton", Screens(PlayWith("GAME_ADS", "none", toShopAndAd))[0]);
		Assert.Equal(0, Saved(() => { Inventory.Load(); return Inventory.Gold; }));
	}

	[Fact]
	public void J42_PhoneStatus()
	{
		var phone = (IPhoneStatus)Activator.CreateInstance(typeof(IPhoneStatus).Assembly.GetType("PhoneStatus"), true);
		Assert.Equal("", phone.Account);
		Assert.False(phone.IsRooted);
		Assert.Equal(UnityEngine.Application.persistentDataPath, phone.InternalPath);
	}
}
