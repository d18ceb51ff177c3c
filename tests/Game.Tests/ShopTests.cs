// J7-J13: the shop, the pet shop and the item windows, played from a new Gunner's room (gold from the gold ad, J40; owned items in the bag window of play, J14).
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests : PlayTest
{
	static readonly string[] Room = NewGunner.Concat(new[] { "wait 2", "tap UIChooseJoystick/A", "wait 1", "tap Status/Pause", "wait 1", "tap ExitMap", "wait 2" }).ToArray();
	static readonly string[] Gold = { "tap UIADButton/AD", "wait 1" };
	static readonly string[] Helmet = { "tap Room/Shop", "wait 1", "tap Tabs/Helmet", "wait 1", "tap Content/Item", "wait 1", "tap UIItemDetail/Buy", "wait 1", "tap UIShop/Close", "wait 1" };
	static readonly string[] Bag = RoomToLevel1.Concat(new[] { "wait 1", "tap LeftAnchor/Inventory", "wait 1" }).ToArray();
	static readonly string[] Again = new[] { "wait 3", "tap Content/0", "wait 1" }.Concat(Bag).ToArray();

	string PlayFromRoom(params string[][] steps) { return Play(Room.Concat(steps.SelectMany(s => s)).ToArray()); }

	static string Before(string screen, string mark) { return screen.Substring(0, screen.LastIndexOf(mark)); }
	static string After(string screen, string mark) { return screen.Substring(screen.LastIndexOf(mark)); }

	[Fact]
	public void TheShopListsTheClassItemsOneTabPerSlot()
	{
		var screen = PlayFromRoom(new[] { "tap Room/Shop", "wait 1", "screen", "tap Tabs/Boots", "wait 1", "screen" });
		var weapons = Before(screen, "==");
		Assert.Contains("UIShop/Scroll/Content/Item/Name: \"USP\"", weapons);
		Assert.Contains("UIShop/Scroll/Content/Item/Price: \"$ 800\"", weapons);
		Assert.DoesNotContain("Wooden Bow", weapons);
		var boots = After(screen, "==");
		Assert.Contains("UIShop/Scroll/Content/Item/Name: \"Leather Boots\"", boots);
		Assert.DoesNotContain("\"USP\"", boots);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void BuyingTakesTheGoldEquipsTheItemAndIsSaved()
	{
		var screen = PlayFromRoom(Gold, Helmet, Bag, new[] { "tap Equip/Helmet", "wait 1", "screen" });
		Assert.Contains("UICharacterDetail/Bag/Gold/Text: \"9800\"", screen);
		Assert.Contains("UIItemDetail/Title: \"Beanie\"", screen);
		screen = Play(Again.Concat(new[] { "tap Equip/Helmet", "wait 1", "screen" }).ToArray());
		Assert.Contains("UIItemDetail/Title: \"Beanie\"", screen);
		Assert.Contains("UICharacterDetail/Bag/Gold/Text: \"9800\"", screen);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void ThePetShopShowsItsPetsAndBuysOne()
	{
		var screen = PlayFromRoom(Gold, new[] { "tap Room/PetShop", "wait 1", "screen", "tap Content/Item", "wait 1", "tap UIItemDetail/Buy", "wait 1", "tap UIPet/Close", "wait 1", "screen" });
		Assert.Contains("UIPet/Scroll/Content/Item/Pet: skeleton SlimePet", screen);
		Assert.Contains("UIPet/Scroll/Content/Item/Name: \"Crow Pet\"", screen);
		Assert.Contains("UIMain/Room/Player/Pet: skeleton SlimePet", After(screen, "=="));
		Assert.Equal("", Errors);
	}

	[Fact]
	public void SellingTakesTwoTapsThenPaysAndEmptiesTheSlot()
	{
		var screen = PlayFromRoom(Gold, Helmet, Bag, new[] { "tap Equip/Helmet", "wait 1", "tap UIItemDetail/Sell", "wait 0.5", "screen", "tap UIItemDetail/Sell", "wait 1", "screen" });
		var first = Before(screen, "==");
		Assert.Contains("UIItemDetail/Sell/Price: \"100\"", first);
		Assert.Contains("UICharacterDetail/Bag/Gold/Text: \"9800\"", first);
		var sold = After(screen, "==");
		Assert.DoesNotContain("UIItemDetail", sold);
		Assert.Contains("UICharacterDetail/Bag/Gold/Text: \"9900\"", sold);
		Assert.DoesNotContain("Equip/Helmet/Item", sold);
		screen = Play(Again.Concat(new[] { "screen" }).ToArray());
		Assert.Contains("UICharacterDetail/Bag/Gold/Text: \"9900\"", screen);
		Assert.Equal("", Errors);
	}

	[Fact]
	public void UpgradeTakesTwoTapsPreviewsThenPaysRollsAndIsSaved()
	{
		var screen = PlayFromRoom(Gold, Helmet, Bag, new[] { "tap Equip/Helmet", "wait 1", "tap Upgrade/Button", "wait 0.5", "screen", "tap Upgrade/Button", "wait 4", "screen" });
		var preview = Before(screen, "==");
		Assert.Contains("UIItemDetail/Upgrade/Button/Chance: \"90 %\"", preview);
		Assert.Contains("UIItemDetail/Upgrade/Button/Price: \"100\"", preview);
		Assert.Contains("UIItemDetail/Options/Option/Anchor/Next/Text: \"+15\"", preview);
		var rolled = After(screen, "==");
		Assert.Contains("UICharacterDetail/Bag/Gold/Text: \"9700\"", rolled);
		Assert.Contains("Upgrade", rolled.Substring(rolled.IndexOf("sounds:")));
		var title = rolled.Split('\n').Single(l => l.Contains("UIItemDetail/Title: "));
		screen = Play(Again.Concat(new[] { "tap Equip/Helmet", "wait 1", "screen" }).ToArray());
		Assert.Contains(title, screen);
		Assert.Equal("", Errors);
	}
}

// What the screen can't show (colours), what no quick play reaches (a dropped Epic ring, the Camp shop, a full bag) and the older
// item window that nothing opens: the start program's part in this process; item windows opened by the calls the bag's slots make.
public class ShopWindowTests : GameTest
{
	public ShopWindowTests()
	{
		Game.Start();
		Init.init();
		Item.ClearCached();
		while (Character.Count > 0) Character.Remove(0);
		Character.CreateCharacter(Unit.Species.Human, Unit.Class.Gunner);
		Run("wait 3", "tap Content/0", "wait 1");
	}

	static string Run(params string[] commands)
	{
		foreach (var command in commands) { var r = Game.Run(command); Assert.True(r == null, r + "\n" + Game.Screen()); }
		return Game.Screen();
	}

	[Fact]
	public void AnOwnedItemShowsGradeLevelOptionsSkillsAndState()
	{
		Inventory.Add((int)Item.Code.FireRing_E, 3, false);
		UI.Show<UIItemDetail>(true).setItem(Inventory.Get(0));
		var screen = Run("wait 1");
		var detail = UI.Find<UIItemDetail>();
		Assert.Equal(Item.GradeColor.Epic, detail.transform.Find("Title").GetComponent<TMPro.TextMeshPro>().color);
		Assert.Contains("UIItemDetail/Title: \"Fire Ring<#FFC6C6> +2\"", screen);
		Assert.Contains("UIItemDetail/CurrentItem/Skills/Skill/Icon: sprite FireMastery", screen);
		Assert.Contains("UIItemDetail/Options/Option/Anchor/Current: \"Fire Damage  +40.0 %\"", screen);
		Assert.Contains("UIItemDetail/CurrentItem/RequireLV/Text: \"5\"", screen);
		Assert.Contains("UIItemDetail/Sell/Text: \"SELL\"", screen);
		Assert.Contains("UIItemDetail/Upgrade/Button/Text: \"UPGRADE\"", screen);
		// the preview moves the option row left by half the next value's width; a level up's sunshine spins
		Inventory.Gold = 10000;
		Run("tap Upgrade/Button", "wait 0.5");
		var option = detail.GetComponentsInChildren<UIItemOption>().First();
		Assert.Equal(-(option.nextOptionText.bounds.size.x / 2 + 0.2f), option.anchor.localPosition.x, 3);
		var ring = Inventory.Get(0);
		int level = ring.Level;
		Run("tap Upgrade/Button", "wait 1.6");
		while (ring.Level <= level)
		{
			level = ring.Level;
			Run("wait 1.6", "tap Upgrade/Button", "tap Upgrade/Button", "wait 1.6");
		}
		var sunshine = detail.upgradeResult.sunshine.transform;
		float angle = sunshine.eulerAngles.z;
		Run("wait 0.2");
		Assert.NotEqual(angle, sunshine.eulerAngles.z);
	}

	[Fact]
	public void TheOldItemWindowUpgradesOnItsBoardAndSells()
	{
		Inventory.Gold = 1000;
		// shown again, a ring keeps one entry per skill; a shop item shows its price after the owned item's price was shrinking
		Inventory.Add((int)Item.Code.FireRing_E, 3, false);
		var old = UI.Show<UIItemDetailOld>().setItem(Inventory.Get(0));
		Run("wait 1.4");
		old.setItem(Inventory.Get(0));
		Run("wait 1.4");
		old.setItem(Item.Code.FireRing_E, 1, true);
		Assert.Single(Regex.Matches(Run("wait 0.1"), "Detail/Skills/Skill/Icon"));
		Assert.Equal(1f, old.upgradePrice.transform.localScale.y);
		var usp = Character.Current.getSlot((int)Item.Slot.Weapon);
		UI.Show<UIItemDetailOld>().setItem(usp);
		var screen = Run("wait 1");
		Assert.Contains("UIItemDetailOld/Detail/Title: \"USP\"", screen);
		Assert.Contains("UIItemDetailOld/Detail/Options/Option/Name: \"DAMAGE\"", screen);
		Assert.Contains("UIItemDetailOld/Detail/Options/Option/Upgrade: \"12\"", screen);
		Assert.Contains("UIItemDetailOld/Detail/CurrentLevel: \"LV 1\"", screen);
		screen = Run("tap Detail/Upgrade", "wait 0.5");
		Assert.Contains("UIItemDetailOld/UpgradeBoard/Progress/Cancel", screen);
		Assert.DoesNotContain("UIItemDetailOld/Detail/Title", screen);
		screen = Run("wait 1");
		Assert.Contains("UIItemDetailOld/UpgradeBoard/Result/Result/Sprite: sprite USP", screen);
		Assert.Equal(900, Inventory.Gold);
		screen = Run("tap Result/OK", "wait 1");
		int level = usp.Level;
		Assert.Contains("UIItemDetailOld/Detail/CurrentLevel: \"LV " + level + "\"", screen);
		screen = Run("tap Detail/Sell", "wait 1");
		Assert.DoesNotContain("UIItemDetailOld", screen);
		Assert.Equal(900 + 50 * level, Inventory.Gold);
		Assert.Equal(0, Character.Current.getSlot((int)Item.Slot.Weapon).Code);
	}

	// the Camp's shop stands over the world map: its items, not the map's level buttons, take the taps
	[Fact]
	public void TheCampShopGreysAnEmptyTabToastsAndSells()
	{
		LevelManager.SetScore(2, 1);
		Inventory.Gold = 2000;
		var screen = Run("tap Room/Dungeon", "wait 1", "tap Map/Camp", "wait 1", "tap Tabs/Boots", "wait 1");
		Assert.Contains("UIShop/Tabs/Boots/Disable: sprite Disable", screen);
		Assert.DoesNotContain("UIShop/Tabs/Weapon/Disable", screen);
		Assert.Contains("UIShop/Scroll/Content/Item/Name: \"AWP\"", screen);
		Assert.Equal("This shop does not sell Boots.", UIMessage.History.Last());
		Run("tap Content/Item#1", "wait 1");
		Assert.Equal("UIShop/Close is covered by UI/UIItemDetail/Layout", Game.Run("tap UIShop/Close"));
		Run("tap UIItemDetail/Buy", "wait 1");
		Load();
		Assert.Equal(800, Inventory.Gold);
		Assert.Equal((int)Item.Code.AWP, Inventory.Get(0).Code);
	}

	[Fact]
	public void BuyingOrUpgradingWithoutGoldOrBagRoomToasts()
	{
		Run("tap Room/Shop", "wait 1", "tap Content/Item", "wait 1", "tap UIItemDetail/Buy", "wait 1");
		Assert.Equal("Not enough gold.", UIMessage.History.Last());
		Inventory.Gold = 10000;
		for (int i = 0; i < Inventory.Size; i++) Inventory.Add((int)Item.Code.USP, 1, false);
		Run("tap UIItemDetail/Buy", "wait 1");
		Assert.Equal("The inventory is full.", UIMessage.History.Last());
		Assert.Equal(10000, Inventory.Gold);
		Inventory.Gold = 50;
		Run("tap UIItemDetail/Close", "wait 1");
		UI.Show<UIItemDetail>(true).setItem(Character.Current.getSlot((int)Item.Slot.Weapon));
		Run("wait 1", "tap Upgrade/Button", "wait 1", "tap Upgrade/Button", "wait 1");
		Assert.Equal(3, UIMessage.History.Count);
		Assert.Equal("Not enough gold.", UIMessage.History.Last());
		Assert.Equal(50, Inventory.Gold);
		Assert.Equal(1, Character.Current.getSlot((int)Item.Slot.Weapon).Level);
	}
}
