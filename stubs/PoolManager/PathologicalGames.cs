// Placeholder for the namespace PathologicalGames (PoolManager), which PlayerGunner.cs imports but uses nothing from.
namespace PathologicalGames
{
	public static class Placeholder { }
}
