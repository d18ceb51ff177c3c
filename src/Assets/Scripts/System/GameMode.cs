// The mode of the loaded map (GameMap.mode): the story or co-op play.
public enum GameMode
{
	Rpg,
	Multiplay,
}
