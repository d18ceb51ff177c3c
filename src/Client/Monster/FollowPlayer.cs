using UnityEngine;

// Walks a monster toward its target player: while Enabled it turns back whenever the player gets behind it, or starts it
// when it stands; ForcedUpdate re-aims and moves it at once (the AI calls it after attacks, dashes, runs and knock-backs).
public class FollowPlayer : MonoBehaviour
{
	const float Margin = 0.5f;

	public bool Enabled;
	Monster monster;

	void Awake()
	{
		monster = GetComponent<Monster>();
	}

	public int PlayerDirection
	{
		get
		{
			var target = monster.TargetPlayer;
			return target == null || transform.position.x <= target.transform.position.x ? 1 : -1;
		}
	}

	public void ForcedUpdate()
	{
		if (monster.TargetPlayer != null)
			monster.move(monster.SpeedAbility * PlayerDirection);
	}

	void Update()
	{
		if (!Enabled || GameMap.Pause || monster.TargetPlayer == null)
			return;
		float velocityX = monster.rigidbody2D.velocity.x;
		float distanceX = monster.TargetPlayer.transform.position.x - transform.position.x;
		if (velocityX == 0 || velocityX < 0 && Margin < distanceX || 0 < velocityX && distanceX < -Margin)
			ForcedUpdate();
	}
}
