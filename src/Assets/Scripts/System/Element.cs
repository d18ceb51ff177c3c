// The element of a weapon, a monster or a hit; read from JSON by name.
public enum Element
{
	None,
	Physics,
	Fire,
	Ice,
	Lightning,
	Poison,
}
