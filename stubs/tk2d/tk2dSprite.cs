// Stand-in for tk2d (2D Toolkit): tk2dSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
