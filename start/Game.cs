using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

// The start program's part, callable by the tests too: builds the game's scenes, runs typed commands, prints the text screen.
public static class Game
{
	// Typed commands: name -> handler of the words after it, returning what to print. Other parts add "tap", "mouse", "drag" here.
	public static readonly Dictionary<string, Func<string[], string>> Commands = new Dictionary<string, Func<string[], string>>
	{
		["wait"] = a => { Engine.Run(float.Parse(a[0], CultureInfo.InvariantCulture)); return null; },
		["key"] = a => { var k = Key(a[0]); Engine.KeysDown.Add(k); Engine.KeysHeld.Add(k); Engine.Frame(); Engine.KeysHeld.Remove(k); Engine.KeysUp.Add(k); return null; },
		["hold"] = a => { var k = Key(a[0]); Engine.KeysDown.Add(k); Engine.KeysHeld.Add(k); return null; },
		["release"] = a => { var k = Key(a[0]); Engine.KeysHeld.Remove(k); Engine.KeysUp.Add(k); return null; },
		["tap"] = a => Fingers.Tap(a[0]),
		["mouse"] = a => Fingers.Mouse(a[0], a[1], a[2]),
		["drag"] = a => Fingers.Drag(a[0], a[1]),
		["screen"] = a => Screen(),
		["quit"] = a => { Application.Quit(); return null; },
	};

	// The text screen's parts: notes on each active object inside an active window (label text, sprite, button...), and whole sections (toasts, sounds, units, the damage numbers and misses shown).
	public static readonly List<Func<GameObject, string>> Describers = new List<Func<GameObject, string>>
	{
		g => g.GetComponent<TMPro.TextMeshPro>() is TMPro.TextMeshPro t && !string.IsNullOrEmpty(t.text) ? "\"" + t.text + "\"" : null,
		Fingers.Describe,
	};
	public static readonly List<Func<IEnumerable<string>>> ScreenParts = new List<Func<IEnumerable<string>>>
	{
		() => UIMessage.History.Skip(Math.Max(0, UIMessage.History.Count - 3)).Select(m => "toast: " + m),
		() => new[] { "sounds: " + string.Join(", ", DarkTonic.MasterAudio.MasterAudio.Played) },
		() => Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Unit>() != null).Select(g => g.GetComponent<Unit>()).Select(u =>
			string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.0}, {2:0.0}) HP {3:0}/{4:0} {5}", u.name, u.transform.position.x, u.transform.position.y, u.HP, u.MaxHP,
				u.GetComponentInChildren<SkeletonAnimation>() is SkeletonAnimation a ? a.AnimationName : "")),
		() => Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<UIHudText>() != null).Select(g => string.Format(CultureInfo.InvariantCulture,
			"UIHudText \"{0}\" at ({1:0.0}, {2:0.0})", g.GetComponent<TMPro.TextMeshPro>().text, g.transform.position.x, g.transform.position.y)),
	};

	public static readonly List<string> Scenes = new List<string>();

	public static void Start()
	{
		System.Reflection.Assembly.Load("Game");
		var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone(); // the phone's locale: prices as "$ 1,200"
		culture.NumberFormat.CurrencySymbol = "$";
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = culture;
		Engine.Reset();
		UIMessage.History.Clear();
		Scenes.Clear();
		Engine.RegisterScene("Title", () => { Scenes.Add("Title"); Engine.Instantiate("Splash"); });
		Engine.RegisterScene("Game", BuildGame);
		Engine.LoadScene("Title");
	}

	// Scene "Game": Init, the camera (GameMap makes its map when a level loads), and the "UI" root holding one child per prefab under Resources/Windows (the prefab's "active" flag as the scene has it), all on the UI layer.
	static void BuildGame()
	{
		Scenes.Add("Game");
		Engine.Instantiate("Init");
		Engine.Instantiate("Camera");
		Engine.Instantiate("PhotonCloudManager"); // the co-op room's
		var ui = new GameObject("UI");
		ui.SetActive(false);
		foreach (var w in Resources.LoadAll<GameObject>("Windows")) Object.Instantiate(w, ui.transform).name = w.name;
		foreach (var t in ui.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = Layer.UI; // the scene's UI layer, which a touch in play skips
		var type = Engine.FindType("UI");
		if (type != null) ui.AddComponent(type);
		ui.SetActive(true);
	}

	// Runs one typed command; returns what it prints (or null).
	public static string Run(string line)
	{
		var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return null;
		if (!Commands.TryGetValue(words[0], out var run)) return "unknown command: " + words[0];
		try { return run(words.Skip(1).ToArray()); }
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { return "bad command: " + line; }
	}

	public static bool Quit { get { return Engine.QuitRequested; } }

	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("== " + string.Join(" + ", Scenes) + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s ==");
		var roots = Engine.Objects.Where(g => g.transform.parent == null && g.activeSelf).ToList();
		if (roots.Count == 0) sb.AppendLine("(" + Scenes.LastOrDefault() + " is empty)");
		foreach (var r in roots)
		{
			sb.AppendLine(r.name);
			if (r.name != "UI") continue;
			foreach (Transform w in r.transform)
				if (w.gameObject.activeSelf)
				{
					sb.AppendLine("  " + w.name);
					Describe(w, w.name, sb);
				}
		}
		foreach (var part in ScreenParts) foreach (var l in part()) sb.AppendLine(l);
		return sb.ToString().TrimEnd();
	}

	static void Describe(Transform t, string path, StringBuilder sb)
	{
		foreach (var d in Describers)
		{
			var note = d(t.gameObject);
			if (note != null) sb.AppendLine("    " + path + ": " + note);
		}
		foreach (Transform c in t)
			if (c.gameObject.activeSelf) Describe(c, path + "/" + c.name, sb);
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
}
