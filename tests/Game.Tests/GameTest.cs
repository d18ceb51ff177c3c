// Base of the tests: they run one at a time (the game keeps static state); each starts with a fresh engine and an empty data folder of its own.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
	}

	// the save in the data folder, loaded as Init loads it (the tables once a process), the characters in it only
	protected void Load()
	{
		ItemInfo.Init();
		UnitInfo.Init();
		SkillInfo.Init();
		EffectInfo.Init();
		DB.Open();
		Inventory.Load();
		LevelManager.Load();
		ItemCollection.Load();
		while (Character.Count > 0)
			Character.Remove(0);
		Character.Load();
	}
}
