// J1 and J43: the game starts to the main menu, and what a run saves is there in the next run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : PlayTest
{
	[Fact]
	public void TheGameStartsToTheMainMenu()
	{
		var screen = Play("screen", "wait 3", "screen");
		var loading = screen.Substring(0, screen.IndexOf("== Title + Game"));
		Assert.Contains("Splash", loading);
		var menu = screen.Substring(screen.IndexOf("== Title + Game"));
		Assert.DoesNotContain("Splash", menu);
		Assert.Contains("UIMain/Main/Slots/Content/Create", menu);
		Assert.Contains("\"CREATE\"", menu);
		Assert.Equal("", Errors);

		// the loading bar, frame by frame in-process: from 0 up to full, then the splash goes
		Game.Start();
		var splash = GameObject.Find("Splash").GetComponent<Splash>();
		var bar = splash.loadingBar.transform.Find("Bar").GetComponent<tk2dSlicedSprite>();
		var widths = new List<float>();
		for (int i = 0; i < 600 && splash != null; i++)
		{
			Engine.Frame();
			widths.Add(bar.dimensions.x);
		}
		Assert.True(splash == null);
		Assert.Equal(0, widths[0]);
		Assert.Equal(100, widths.Last(), 1);
		Assert.True(widths.Zip(widths.Skip(1), (a, b) => a <= b).All(up => up));
	}

	[Fact]
	public void WhatARunSavesComesBackInTheNext()
	{
		// run 1: the first character clears level 1 (two stars), takes the video's gold and buys boots twice (worn, then in the bag); an Archer is made
		Play(NewGunner.Concat(new[] { "wait 2", "tap UIChooseJoystick/A", "mouse 8 -2 down", "wait 25", "mouse 8 -2 up", "tap UIReward/Close", "wait 3", "tap ToTown", "wait 1", "tap UIADButton/AD", "wait 1", "tap Room/Shop", "wait 1", "tap Tabs/Boots", "wait 1",
			"tap UIShop/Scroll/Content/Item", "tap UIItemDetail/Buy", "tap UIShop/Scroll/Content/Item", "tap UIItemDetail/Buy", "wait 1",
			"tap UIShop/Close", "tap Room/Back", "wait 1", "tap Create", "tap Elf/Button", "tap Archer/Button", "wait 1" }).ToArray());
		Assert.Equal("", Errors);
		long playTime = Saved(() => DB.PlayTime);

		// run 2: all of it is there, 5 s more on the world map, then the game is left (which saves everything)
		var screen = Play("wait 3", "screen", "tap Content/0", "wait 1", "tap Room/Dungeon", "wait 5", "screen", "tap UIWorldMap/Close", "tap Room/Back", "wait 1", "key Escape", "tap ExitAD/Exit");
		Assert.Contains("Content/0/Player/Weapon/USP", screen);
		Assert.Contains("UIWorldMap/Scroll/Map/1: sprite 72", screen);
		Assert.Equal("", Errors);
		Assert.InRange(Saved(() => DB.PlayTime), playTime + 4, playTime + 6);
		Assert.InRange(Inventory.Gold, 9600, 10000);
		Assert.Equal((int)Item.Code.LeatherBoots, Inventory.Get(0).Code);
		Assert.Equal(2, LevelManager.GetScore(1));
		var gunner = Character.Get(0);
		Assert.Equal((int)Unit.Class.Gunner, gunner.Class);
		Assert.Equal((int)Item.Code.LeatherBoots, gunner.getSlot((int)Item.Slot.Boots).Code);
		Assert.Equal(1, Character.Get(1).getSkillLevel((int)Skill.Code.MultipleShot));
	}

	// the save in the data folder, read as the game reads it
	T Saved<T>(Func<T> read)
	{
		Load();
		return read();
	}
}
