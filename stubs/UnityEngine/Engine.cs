// Stand-in-only engine driver (no Unity counterpart): the frame loop, the lifecycle, scenes, the key-state hook and the hooks other stand-ins subscribe to.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		public static event Action OnFixedStep, OnUpdate, OnEndFrame, OnReset;

		// The start program's key commands fill these; Input reads them. KeysDown/KeysUp hold for one frame (cleared after OnEndFrame).
		public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>(), KeysUp = new HashSet<KeyCode>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static int buildingAsset, suspended, frameCount;

		public static bool QuitRequested { get { return Application.quitting; } }
		public static IEnumerable<GameObject> Objects { get { foreach (var g in objects.ToArray()) if (!g.destroyed) yield return g; } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static bool HasScene(string name) { return scenes.ContainsKey(name); }
		public static void LoadScene(string name) { scenes[name](); }

		// A live copy of the prefab of that path or name, named as the prefab (no "(Clone)"); when the data has none but a component
		// type of that name exists, an object carrying that component (with placeholders for its unset fields). Null when neither.
		public static GameObject Instantiate(string name, Transform parent = null)
		{
			var prefab = Prefabs.Load(name) ?? Prefabs.Blank(name);
			if (prefab == null) return null;
			return (GameObject)Prefabs.Clone(prefab, parent, prefab.objName);
		}

		public static Type FindType(string name) { return Prefabs.FindType(name); }

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds * 60.0), i = 0; i < n && !Application.quitting; i++) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			Time.delta = Time.frame;
			Time.now += Time.delta;
			foreach (var a in loading.ToArray())
				if (++a.frames >= 2) { loading.Remove(a); a.onDone(); a.progress = 1f; a.isDone = true; }
				else a.progress = 0.5f;
			Starts();
			Time.inFixed = true;
			while (Time.fixedNow + Time.fixedDelta <= Time.now + 1e-6)
			{
				Time.fixedNow += Time.fixedDelta;
				Each("FixedUpdate");
				OnFixedStep?.Invoke();
				Coroutines.Run(true);
			}
			Time.inFixed = false;
			Starts();
			Each("Update");
			OnUpdate?.Invoke();
			Coroutines.Run(false);
			Each("LateUpdate");
			while (doomed.Count > 0)
			{
				var d = doomed[0];
				doomed.RemoveAt(0);
				DestroyNow(d);
			}
			OnEndFrame?.Invoke();
			KeysDown.Clear();
			KeysUp.Clear();
		}

		static void Starts()
		{
			foreach (var mb in behaviours.ToArray())
				if (!mb.started && !mb.destroyed && mb.onEnabled)
				{
					mb.started = true;
					Messages.Invoke(mb, "Start");
				}
		}

		static void Each(string message)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.started && mb.onEnabled && !mb.destroyed) Messages.Invoke(mb, message);
		}

		// the object has just become active in the hierarchy: Awake and OnEnable down the tree
		internal static void Activate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb && go.Runs) Wake(mb);
			foreach (var t in go.transform.children.ToArray())
				if (t.go.active && go.Runs) Activate(t.go);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Messages.Invoke(mb, "Awake"); }
			if (mb.enabled && !mb.onEnabled && mb.go.Runs) { mb.onEnabled = true; Messages.Invoke(mb, "OnEnable"); }
		}

		internal static void Sleep(MonoBehaviour mb)
		{
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			Messages.Invoke(mb, "OnDisable");
		}

		// the object has just stopped being active in the hierarchy: OnDisable, its coroutines stop
		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb) { Sleep(mb); Coroutines.StopAll(mb); }
			foreach (var t in go.transform.children.ToArray()) if (t.go.active) Deactivate(t.go);
		}

		internal static void QueueDestroy(Object obj) { if (obj is not null && !obj.destroyed) doomed.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.Runs) Deactivate(go);
				Kill(go);
				if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb) { Sleep(mb); Coroutines.StopAll(mb); Gone(mb); }
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (var t in go.transform.children.ToArray()) Kill(t.go);
			foreach (var c in go.comps.ToArray())
			{
				if (c is MonoBehaviour mb) Gone(mb);
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Gone(MonoBehaviour mb)
		{
			Coroutines.StopAll(mb);
			if (mb.awoken) Messages.Invoke(mb, "OnDestroy");
			behaviours.Remove(mb);
		}

		public static void Reset()
		{
			// again while OnDisable handlers of the dying objects make new ones (a pool's root)
			for (bool any = true; any; )
			{
				any = false;
				foreach (var g in objects.ToArray()) if (g.transform._parent == null && !g.destroyed) { DestroyNow(g); any = true; }
			}
			objects.Clear();
			behaviours.Clear();
			Coroutines.all.Clear();
			doomed.Clear();
			scenes.Clear();
			loading.Clear();
			KeysHeld.Clear();
			KeysDown.Clear();
			KeysUp.Clear();
			frameCount = 0;
			buildingAsset = suspended = 0;
			Time.Reset();
			Random.InitState(1);
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			OnReset?.Invoke();
		}
	}
}
