// Stand-in for tk2d (2D Toolkit): tk2dSlicedSprite, a sprite stretched to its dimensions in pixels, with borders.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(tk2dSpriteCollectionData.Size, tk2dSpriteCollectionData.Size);
	public float borderLeft, borderRight;

	public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; Resize(); } }

	protected override Vector3 PixelSize { get { return new Vector3(_dimensions.x, _dimensions.y, 0); } }
}
