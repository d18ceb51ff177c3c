/*
 * Shows the current character's passive skill tree, made from a pooled prefab chosen by class, and
 * refreshes every skill node in it. It also manages a reset button that appears only when a video
 * ad is ready and points have been spent. Watching the ad to the end refunds all points. Call
 * showPassiveSkill before updateUI, because updateUI skips the tree while none is loaded.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;

public class UISkillTree : MonoBehaviour
{
	Transform skillTree;
	public UIButton resetButton;
	Vector3 originResetButtonPosition;

	/// <summary>
	/// Raised after all the skill nodes have been refreshed.
	/// </summary>
	public static event System.Action OnCompleteRefresh;

	public void showPassiveSkill()
	{
		Unit.Class characterClass = (Unit.Class)Character.Current.Class;

		if (skillTree != null)
		{
			// Releases the previous tree to the pool so that switching classes does not stack
			// trees.
			ObjectPool.Release(skillTree.gameObject);
		}

		skillTree = ObjectPool.Obtain(characterClass + "PassiveSkill", transform).transform;
		skillTree.SetSiblingIndex(transform.childCount - 1);
		// Completing the button's tweens first makes the stored position the resting one, not a
		// point partway through the slide.
		DOTween.Kill(resetButton.gameObject, true);
		originResetButtonPosition = resetButton.transform.position;

		updateUI();
	}

	void OnDisable()
	{
		resetButton.Disable();
	}

	void onClickResetSkill(tk2dUIItem item)
	{
		if(AD.IsReadyVideoAD)
		{
			AD.ShowVideoAD((result) => 
			{
				if(result == ShowResult.Finished)
				{
					// Refunds one point per level above 1; for example, level 5 gets 4 points.
					Character.Current.SkillPoint = Character.Current.Level - 1;
					Character.ResetPassiveSkill(Character.Current);
					GameMap.Player.skill.ClearCache();
					resetButton.Disable();
					updateUI();
					Audio.Play("Cash");
				}
			}, false, "resetSkill");
		}
		else
		{
			UI.Toast(T.Message.NoVideoAds);
		}
	}

	void showResetButton()
	{
		DOTween.Kill(resetButton.gameObject);
		resetButton.Enable();
		// Starts one unit below its resting height and fully transparent, then slides up over 0.5
		// s and fades in over 0.25 s.
		resetButton.transform.SetWorldY(originResetButtonPosition.y - 1);
		resetButton.Alpha = 0f;

		resetButton.transform.DOMoveY(originResetButtonPosition.y, 0.5f)
		.SetEase(Ease.OutBack)
		.SetId(resetButton.gameObject);

		DOTween.To((value) => resetButton.Alpha = value, 0f, 1f, 0.25f)
		.SetId(resetButton.gameObject);
	}

	public void updateUI()
	{
		if (null != skillTree)
		{
			Unit.Class classType = (Unit.Class)Character.Current.Class;

			// The levels of all nodes are set in one pass, and every node refreshes in a second
			// pass, so no node refreshes before all its siblings have their levels.
			for (int index = 0; index < skillTree.childCount; ++index)
			{
				var item = skillTree.GetChild(index).GetComponent<UISkill>();
				// Each node's skill code is parsed from its object name and gives the base level,
				// the class and species maximum, and the bonus level from items.
				item.setLevel(Character.Current.getSkillLevel((int)item.name.TryParse<Skill.Code>()), Skill.GetMaxLevel(classType, (Unit.Species)Character.Current.Species, item.name.TryParse<Skill.Code>()), Character.Current.GetItemSkillLevel(item.name.TryParse<Skill.Code>()));
			}

			for (int index = 0; index < skillTree.childCount; ++index)
			{
				var item = skillTree.GetChild(index).GetComponent<UISkill>();
				item.updateUI();
			}

			if(OnCompleteRefresh != null)
			{
				OnCompleteRefresh();
			}
		}

		if(AD.IsReadyVideoAD)
		{
			// A skill point total below Level - 1 means some points are spent; the check on the
			// active state avoids replaying the slide-in.
			if(Character.Current.SkillPoint < Character.Current.Level - 1)
			{
				if(false == resetButton.gameObject.activeSelf)
				{
					showResetButton();
				}
			}
		}
		else
		{
			resetButton.Disable();
		}
	}
}
