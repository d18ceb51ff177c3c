using System.Collections.Generic;

// The players of a co-op room, by the Photon view id each was made with (0: none).
public static class GameMapNetwork
{
	static Dictionary<int, PlayerBase> players = new Dictionary<int, PlayerBase>();

	public static void Register(PlayerBase player, int viewId)
	{
		players[viewId] = player;
	}

	public static int GetPlayerID(PlayerBase player)
	{
		foreach (var pair in players)
			if (pair.Value == player)
				return pair.Key;
		return 0;
	}

	public static PlayerBase GetPlayer(int id)
	{
		PlayerBase player;
		return players.TryGetValue(id, out player) ? player : null;
	}

	public static PlayerBase AnyPlayer
	{
		get
		{
			var list = new List<PlayerBase>(players.Values);
			return list.Count == 0 ? null : list[MathUtil.random(0, list.Count - 1)];
		}
	}

	public static void Clear()
	{
		players.Clear();
	}
}
