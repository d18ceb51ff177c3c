// An active skill's object: Unit.doSkill gives it its owner, PlayerBase plays it.
public interface IActiveSkill
{
	Unit Owner { set; }
	void play();
}
