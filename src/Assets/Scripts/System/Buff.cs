// A buff's kind; its pool object is "Buff" + name, else "Buff".
public enum Buff
{
	None,
	Slow,
	Bleeding,
	Haste,
	Invisible,
	MagicArmor,
	Undead,
}
