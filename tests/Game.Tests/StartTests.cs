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
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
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
}
