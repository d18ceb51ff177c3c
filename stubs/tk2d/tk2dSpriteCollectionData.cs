// Stand-in for tk2d (2D Toolkit): tk2dSpriteCollectionData, one shared collection of blank sprites; any name is a sprite with an id fixed for the run.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData
{
	// Named sprites get ids from First up, above the fixed ids the game sets by number; a blank sprite is Size x Size pixels.
	public const int First = 100, Size = 100;
	static tk2dSpriteCollectionData shared;
	readonly List<string> names = new List<string>();

	static tk2dSpriteCollectionData() { Engine.OnReset += () => shared = null; }

	public static tk2dSpriteCollectionData Shared { get { return shared ?? (shared = new tk2dSpriteCollectionData()); } }

	public int GetSpriteIdByName(string name)
	{
		int i = names.IndexOf(name);
		if (i < 0) { i = names.Count; names.Add(name); }
		return First + i;
	}

	public string NameOf(int id) { return id >= First && id - First < names.Count ? names[id - First] : id.ToString(); }
}

// A blank sprite's definition: its name, its size in world units (untrimmed bounds) and the world size of one of its pixels.
public class tk2dSpriteDefinition
{
	public string name;
	public Vector2 texelSize;

	public Bounds GetUntrimmedBounds() { return new Bounds(Vector3.zero, new Vector3(tk2dSpriteCollectionData.Size * texelSize.x, tk2dSpriteCollectionData.Size * texelSize.y, 0)); }
}
