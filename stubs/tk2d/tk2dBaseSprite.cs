// Stand-in for tk2d (2D Toolkit): tk2dBaseSprite, a blank sprite of the shared collection, sized in pixels at the camera's pixels per meter.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// Prefab data may set the sprite by id or by name.
	[SerializeField] int _spriteId;
	[SerializeField] string _spriteName;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection { get { return tk2dSpriteCollectionData.Shared; } }
	public int spriteId { get { return _spriteId; } set { _spriteId = value; _spriteName = null; Resize(); } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Resize(); } }
	public int SortingOrder { get { return Renderer.sortingOrder; } set { Renderer.sortingOrder = value; } }
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition { name = Collection.NameOf(spriteId), texelSize = Vector2.one / tk2dCamera.PixelsPerMeter }; }
	}

	void Awake()
	{
		if (!string.IsNullOrEmpty(_spriteName)) SetSprite(_spriteName); else Resize();
	}

	public void SetSprite(int id) { spriteId = id; }
	public void SetSprite(string name) { spriteId = Collection.GetSpriteIdByName(name); }
	public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }

	// The sprite's own size in pixels, before scale.
	protected virtual Vector3 PixelSize { get { return new Vector3(tk2dSpriteCollectionData.Size, tk2dSpriteCollectionData.Size, 0); } }

	Renderer Renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<MeshRenderer>(); } }

	// The renderer's bounds follow the sprite: its size in pixels at the camera's pixels per meter, times scale.
	protected void Resize() { Renderer.localBounds = new Bounds(Vector3.zero, Vector3.Scale(PixelSize / tk2dCamera.PixelsPerMeter, _scale)); }
}
