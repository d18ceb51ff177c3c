/// <summary>
/// Monster subclass that adds no members and so behaves exactly like Monster.
/// </summary>
public class MonsterBoss : Monster
{

}
