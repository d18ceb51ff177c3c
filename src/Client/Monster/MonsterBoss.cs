public class MonsterBoss : Monster
{

}
