using System.Collections.Generic;

// One wave of a level: the monsters it spawns, in order.
public class WaveInfo
{
	public List<Unit.Code> monsters = new List<Unit.Code>();
}
