/*
 * A world-map stage button that finds its level from the GameObject name and chooses a star,
 * unlocked or locked sprite from the stored score and unlock state. It plays an error sound when
 * tapped while locked.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(tk2dUIItem))]
public class UILevelButton : UIRequireLevel {
	
	/// <summary>
	/// These are sprite ids in the button's sprite collection.
	/// </summary>
	protected static int Score1ID = 71;
	protected static int Score2ID = 72;
	protected static int Score3ID = 73;
	protected static int UnlockID = 70;
	protected static int LockID = 64;
	
	[HideInInspector] public tk2dBaseSprite[] hiddenLevelRoad;
	[HideInInspector] public tk2dBaseSprite sprite;
	

	/// <summary>
	/// Setting this also turns the collider on or off.
	/// </summary>
	public bool IsUnlock
	{
		set{
			_isUnlock = value;
			GetComponent<Collider>().enabled = value;
		}
		
		get{return _isUnlock;}
	}
	private bool _isUnlock = false;
	
	public virtual void updateUI()
	{
		var id = LevelManager.StringToLevel(name);
		var score = LevelManager.GetScore(id);
		
		// Any positive score counts as unlocked. Scores above 3 reuse the three-star sprite.
		if(0 < score)
		{
			if(score == 1) 			sprite.spriteId = Score1ID;
			else if(score == 2) 	sprite.spriteId = Score2ID;
			else if(score == 3) 	sprite.spriteId = Score3ID;
			else					sprite.spriteId = Score3ID;
			
			IsUnlock = true;
		}
		else
		{
			IsUnlock = LevelManager.IsUnlock(id);						
			if(IsUnlock) sprite.spriteId = UnlockID;
			else		 sprite.spriteId = LockID;
		}
	}
	
	public void onClick(tk2dUIItem item)
	{
		if(IsUnlock)
		{
			UI.Find<UIWorldMap>().onClickLevel(item);
			Audio.Play("Button");
		}
		else
		{
			Audio.Play("Error");
		}
	}
	
	/// <summary>
	/// The color is applied to the button and to each hidden road sprite.
	/// </summary>
	public Color Color
	{
		get{
			return sprite.color;
		}
		set{
			sprite.color = value;
			
			if(hiddenLevelRoad != null)
			{
				for(int i=0; i<hiddenLevelRoad.Length; i++)
				{
					hiddenLevelRoad[i].color = value;
				}
			}
		}
	}
}
