using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// The level being played. An instance is the loaded map (the map prefab, pooled by its name): its ground is a collider on the
// Platform layer, its walls the children "LeftWall" and "RightWall", and monsters appear at its children named "SpawnPoint…"
// (else at the walls), facing the player. The rest is static: the player, pause, the waves of monsters, the time score and the level's completion.
public class GameMap : MonoBehaviour
{
	const float WaveDelay = 3f;
	const float SpawnDelay = 0.5f;

	public static GameMap Current { get; private set; }
	public static PlayerBase Player;
	public static PlayerBase OtherPlayer;
	public static GameMode mode = GameMode.Rpg;

	public static string LevelName;
	public static int Level;
	public static int Wave;
	public static int WaveCount;
	public static int Score;
	public static float LeftTime;
	public static float PerfectTime;
	public static WorldInfo.Waves WaveInfo;
	public static bool IsPlaying;
	public static bool IsPlayed;

	public static event Action OnCompleteLevel;
	public static event Action<bool> OnCompleteLoad;
	public static event Action OnCompleteWave;

	static bool _pause;
	static Dictionary<Action, Action> pauseListeners = new Dictionary<Action, Action>();
	static List<Transform> objects = new List<Transform>();
	static List<Monster> monsters = new List<Monster>();
	static int monsterID;
	Vector3 cameraPosition;

	public static bool Pause
	{
		get { return _pause; }
		set
		{
			if (_pause == value)
				return;
			_pause = value;
			foreach (var listener in new List<KeyValuePair<Action, Action>>(pauseListeners))
				(value ? listener.Key : listener.Value)();
		}
	}

	public static void RegisterPauseListener(Action onPause, Action onResume)
	{
		pauseListeners[onPause] = onResume;
	}

	public static void RegisterObject(Transform obj)
	{
		if (!objects.Contains(obj))
			objects.Add(obj);
	}

	public static Unit AnyMonster
	{
		get
		{
			var live = monsters.FindAll(m => 0 < m.HP);
			return live.Count == 0 ? null : live[MathUtil.random(0, live.Count - 1)];
		}
	}

	public float LeftWall { get { return transform.Find("LeftWall").position.x; } }
	public float RightWall { get { return transform.Find("RightWall").position.x; } }

	public float getGround(float x)
	{
		var hit = Physics2D.Raycast(new Vector2(x, transform.position.y + 100f), -Vector2.up, float.PositiveInfinity, Layer.PlatformMask);
		return hit ? hit.point.y : transform.position.y;
	}

	public void shake()
	{
		shake(0.05f, 0.1f);
	}

	public void shake(float amount, float time)
	{
		var cam = Camera.main.transform;
		if (!DOTween.IsTweening(cam))
			cameraPosition = cam.position;
		DOTween.Kill(cam);
		DOTween.To(a => cam.position = cameraPosition + new Vector3(MathUtil.random(-a, a), MathUtil.random(-a, a)), amount, 0, time)
			.OnComplete(() => cam.position = cameraPosition).SetId(cam);
	}

	public static void Load(string level, bool single)
	{
		Clear();
		mode = single ? GameMode.Rpg : GameMode.Multiplay;
		LevelName = level;
		Level = LevelManager.StringToLevel(level);
		WaveInfo = WorldInfo.Get(level).Clone();
		Current = ObjectPool.Obtain(WaveInfo.mapName).AttachComponent<GameMap>();
		if (single)
		{
			Player = ObjectPool.Obtain(((Unit.Class)Character.Current.Class).ToString()).GetComponent<PlayerBase>();
			Player.linkData(Character.Current);
			Current.placePlayer();
		}
		else
			PhotonNetwork.JoinOrCreateRoom(level, null, null);
		IsPlayed = true;
		start(false);
	}

	public static void ReLoad()
	{
		Current.StopAllCoroutines();
		releaseRun();
		WaveInfo = WorldInfo.Get(LevelName).Clone();
		Player.RevivalCount = 0;
		Player.linkData(Character.Current);
		Current.placePlayer();
		start(true);
	}

	public static void Skip()
	{
		Current.StopAllCoroutines();
		releaseRun();
		complete(LevelManager.GetScore(Level));
	}

	public static void Clear()
	{
		if (Current == null)
			return;
		Current.StopAllCoroutines();
		releaseRun();
		if (Player != null)
			ObjectPool.Release(Player.gameObject);
		if (OtherPlayer != null)
			ObjectPool.Release(OtherPlayer.gameObject);
		Player = OtherPlayer = null;
		GameMapNetwork.Clear();
		ObjectPool.Release(Current.gameObject);
		Current = null;
		pauseListeners.Clear();
		_pause = IsPlaying = false;
		UserData.SaveAll();
	}

	public static void OnDeadUnit(Unit unit)
	{
		if (unit == Player)
		{
			// the die tween would release the player to the pool, out of revival()'s reach: it only hides it
			DOTween.Kill(unit.gameObject);
			DOVirtual.DelayedCall(3f, () => unit.gameObject.SetActive(false)).SetId(unit.gameObject);
			UI.Show<UIGameOver>(true);
		}
		else
			monsters.Remove(unit as Monster);
	}

	void placePlayer()
	{
		float x = (LeftWall + RightWall) / 2;
		Player.transform.position = new Vector3(x, getGround(x), Player.transform.position.z);
	}

	static void start(bool isRetry)
	{
		Wave = 1;
		WaveCount = WaveInfo.waves.Count;
		LeftTime = PerfectTime = WaveInfo.perfectTime;
		Score = 0;
		IsPlaying = true;
		if (OnCompleteLoad != null)
			OnCompleteLoad(isRetry);
		Current.StartCoroutine(Current.coPlay());
	}

	// wave after wave: the banner's time, the monsters one by one, then wait for their deaths
	IEnumerator coPlay()
	{
		while (true)
		{
			for (float t = WaveDelay; 0 < t; t -= tick())
				yield return null;
			var wave = WaveInfo.waves[Wave - 1].monsters;
			for (int i = 0; i < wave.Count; i++)
			{
				spawn(wave[i], i);
				for (float t = SpawnDelay; 0 < t; t -= tick())
					yield return null;
			}
			while (0 < monsters.Count)
			{
				tick();
				yield return null;
			}
			if (Wave == WaveCount)
				break;
			++Wave;
			if (OnCompleteWave != null)
				OnCompleteWave();
		}
		complete(PerfectTime / 2 < LeftTime ? 3 : 0 < LeftTime ? 2 : 1);
	}

	static float tick()
	{
		if (Pause)
			return 0;
		LeftTime = Mathf.Max(0, LeftTime - Time.deltaTime);
		return Time.deltaTime;
	}

	void spawn(Unit.Code code, int index)
	{
		var points = new List<float>();
		foreach (Transform child in transform)
			if (child.name.StartsWith("SpawnPoint"))
				points.Add(child.position.x);
		if (points.Count == 0)
			points.AddRange(new[] { LeftWall, RightWall });
		float x = points[index % points.Count];

		var monster = ObjectPool.Obtain(code.ToString()).GetComponent<Monster>();
		monster.transform.position = new Vector3(x, getGround(x), monster.transform.position.z);
		if (Player != null)
			monster.Direction = x < Player.transform.position.x ? UnitPhysics.Right : UnitPhysics.Left;
		monster.applyStat(code.GetInfo());
		if (mode == GameMode.Multiplay)
			monster.view.Packet.ID = ++monsterID;
		monsters.Add(monster);
	}

	static void complete(int score)
	{
		IsPlaying = false;
		Score = score;
		LevelManager.SetScore(Level, Score);
		UserData.SaveAll();
		if (OnCompleteLevel != null)
			OnCompleteLevel();

		Pause = true;
		var reward = UI.Show<UIReward>(true);
		reward.OnClose = () => Pause = false;
		reward.setItems(LevelName, true, reward.hide);
	}

	static void releaseRun()
	{
		foreach (var monster in monsters)
			ObjectPool.Release(monster.gameObject);
		monsters.Clear();
		foreach (var obj in objects)
			if (obj != null)
				ObjectPool.Release(obj.gameObject);
		objects.Clear();
		Monster.Boss = null;
	}
}
