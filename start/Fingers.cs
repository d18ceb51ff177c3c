using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

// The player's finger: tap, mouse and drag commands through Input (the mouse is one touch) and tk2d's buttons; and the screen's note of sprites and buttons.
public static class Fingers
{
	const int DragFrames = 10;

	// "UI/UIMain/Create": object names joined by "/".
	public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	// The active object whose path ends with path, one with a button first; "PATH#N": the N-th (from 1) of those, in the screen's order (bag slots share a name).
	static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#'), n = hash > 0 ? int.Parse(path.Substring(hash + 1)) : 0;
		if (hash > 0) path = path.Substring(0, hash);
		var found = Engine.Objects.Where(g => g.activeInHierarchy && (g.name == path && g.transform.parent == null || PathOf(g.transform).EndsWith("/" + path))).ToList();
		if (n > 0) return Engine.Objects.Where(g => g.transform.parent == null).SelectMany(g => g.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Where(found.Contains).ElementAtOrDefault(n - 1);
		return found.FirstOrDefault(g => g.GetComponent<tk2dUIItem>() != null) ?? found.FirstOrDefault();
	}

	static tk2dUIItem Button(GameObject go)
	{
		var item = go.GetComponent<tk2dUIItem>();
		var collider = go.GetComponent<Collider>();
		return item != null && item.enabled && (collider == null || collider.enabled) ? item : null;
	}

	static Vector3 ScreenPoint(Vector3 world)
	{
		var cam = Camera.main;
		return cam != null ? cam.WorldToScreenPoint(world) : world;
	}

	// A finger on the object: the mouse goes down and up at its screen position, and tk2dUIManager presses the topmost button there
	// (an object without a button is pressed where it is); a button under another object's collider is not pressed: the command says what covers it.
	public static string Tap(string path)
	{
		var go = Find(path);
		if (go == null) return "nothing to tap: " + path;
		var at = ScreenPoint(go.transform.position);
		var hit = default(RaycastHit);
		bool covered = Button(go) != null && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(at), out hit, float.PositiveInfinity, -1) && hit.collider.gameObject != go;
		var cover = covered ? path + " is covered by " + PathOf(hit.collider.transform) : null;
		Input.setMouse(at, true);
		Engine.Frame();
		Input.setMouse(at, false);
		Engine.Frame();
		Engine.Frame();
		return cover;
	}

	public static string Mouse(string x, string y, string state)
	{
		if (state != "down" && state != "up") return "mouse X Y down|up";
		Input.setMouse(ScreenPoint(new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), 0)), state == "down");
		Engine.Frame();
		return null;
	}

	// Down on the first object, over some frames to the second, up there.
	public static string Drag(string from, string to)
	{
		GameObject a = Find(from), b = Find(to);
		if (a == null || b == null) return "nothing to drag: " + (a == null ? from : to);
		Vector3 s = ScreenPoint(a.transform.position), e = ScreenPoint(b.transform.position);
		var item = Button(a);
		Input.setMouse(s, true);
		if (item != null) item.down();
		Engine.Frame();
		for (int i = 1; i <= DragFrames; i++)
		{
			Input.setMouse(s + (e - s) * ((float)i / DragFrames), true);
			Engine.Frame();
		}
		Input.setMouse(e, false);
		Engine.Frame();
		return null;
	}

	// The screen's note on an object: its sprites' and skeletons' names, and "button" when it can be tapped.
	public static string Describe(GameObject go)
	{
		var sb = new StringBuilder();
		foreach (var s in go.GetComponents<tk2dBaseSprite>()) sb.Append("sprite " + s.CurrentSprite.name + " ");
		foreach (var s in go.GetComponents<Spine.Unity.SkeletonRenderer>()) if (s.skeletonDataAsset != null) sb.Append("skeleton " + s.skeletonDataAsset.name + " ");
		if (Button(go) != null) sb.Append("button");
		return sb.Length > 0 ? sb.ToString().TrimEnd() : null;
	}
}
