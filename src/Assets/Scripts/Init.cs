/*
 * Performs one-time game setup on the first Awake and starts a play-time counter. Static flags
 * stop a later Init from repeating setup or starting the coroutines again. DB is opened before the
 * inventory and data tables load.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Init : MonoBehaviour
{
	void Awake()
	{
		if (!_inited)
			init();

		if (!_networked)
		{
			StartCoroutine(coNetwork());
			StartCoroutine(coPlayTime());
		}
	}

	static bool _inited;
	static bool _networked;

	public static void init()
	{
		_inited = true;
		Application.targetFrameRate = 60;

		DOTween.Init().SetCapacity(10000, 10000);
		DOTween.defaultEaseType = Ease.Linear;
		AD.Init();

		DB.Open();

		Inventory.Load();
		Inventory.BagSize = 25;
		// Total capacity is three bags: 25 * 3 = 75 slots.
		Inventory.Size = Inventory.BagSize * 3;

		ItemInfo.Init();
		UnitInfo.Init();
		WorldInfo.Init();
		SkillInfo.Init();
		CharacterInfo.Init();
		EffectInfo.Init();

		LevelManager.LoadRequire();
		LevelManager.Load();

		ItemCollection.Load();
	}

	IEnumerator coNetwork()
	{
		_networked = true;
		yield return null;

		try
		{
		}
		catch (Exception ex)
		{
			Log.Text(ex.StackTrace);
		}
	}

	IEnumerator coPlayTime()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);

			var ui = UI.Front;

			// Seconds spent on these screens are not counted as play time.
			if (ui is UIMain
			|| ui is UICloudSaveLoad
			|| ui is UIOption
				)
				continue;

			DB.PlayTime++;
		}
	}
}
