/*
 * Shows a shop level button as locked or unlocked, based on the saved score of the level named by
 * the requireLevel object; the IsUnlock setter switches input and colouring together.
 */
using Spine.Unity;
using UnityEngine;

public class UIShopLevelButton : UIButton
{
	public GameObject requireLevel;
	public tk2dSprite buttonSprite;
	public SkeletonAnimation spineAnimation;

	bool _isUnlock = false;

	public virtual void updateUI()
	{
		int levelIndex = LevelManager.StringToLevel(requireLevel.name);
		int score = LevelManager.GetScore(levelIndex);

		// Any score above zero counts as unlocked, and a score of zero locks the button.
		IsUnlock = (0 < score); 
	}
	
	public bool IsUnlock
	{
		get {
			return _isUnlock;
		}
		set {
			_isUnlock = value;
			// Locking disables the collider so the button cannot be clicked, and it tints both the
			// spine skeleton and the sprite black.
			GetComponent<Collider>().enabled = value;
			spineAnimation.skeleton.SetColor(value ? Color.white : Color.black);
			buttonSprite.color = value ? new Color(1, 1, 1) : new Color(0, 0, 0);
		}
	}
}
