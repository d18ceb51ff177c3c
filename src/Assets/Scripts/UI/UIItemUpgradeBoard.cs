/*
 * A two-phase upgrade popup. showProgress fills a gauge over one second and then calls onComplete.
 * showResult shows the item before and after the upgrade, along with an effect for the outcome.
 * The OK and Cancel handlers call the callbacks stored by these methods. Tweens are given the
 * board or the sunshine object as their id, so OnDisable and cancel can kill them by id.
 */
using UnityEngine;
using System;

using DG.Tweening;

public class UIItemUpgradeBoard : MonoBehaviour
{
	public tk2dSprite currentSprite;
	public tk2dSprite resultSprite;

	public UISpineAnimation currentSpine;

	public TMPro.TextMeshPro currentLevel;
	public TMPro.TextMeshPro resultLevel;

	public GameObject currentObj;
	public GameObject resultObj;
	public GameObject powderObj;
	public GameObject sunshineObj;

	public UIGauge progress;
	public GameObject resultParent;

	System.Action deleClickOK;
	System.Action deleClickCancel;


	public void showProgress(System.Action onComplete, System.Action onCancel)
	{
		progress.gameObject.SetActive(true);
		resultParent.gameObject.SetActive(false);			
		// The gauge never drops below 0.05, so it never looks empty while running.
		progress.set(0.05f, false);

		DOTween.To(
			value=>{progress.set(Mathf.Max(0.05f, value), false);}, 
			0,1,1)
			.OnComplete(()=>{onComplete();})
			.SetId(gameObject);

		// The cancel callback is stored for onClickCancel.
		deleClickCancel = onCancel;
	}

	
	public void showResult(Item.Code code, int oldLevel, int newLevel, Item.UpgradeResult result, System.Action onClickOK)
	{
		deleClickOK = onClickOK;

		progress.gameObject.SetActive(false);		
		resultParent.gameObject.SetActive(true);
		sunshineObj.SetActive(false);


		if(code.GetData().Slot == Item.Slot.Pet)
		{
			currentSprite.gameObject.SetActive(false);
			currentSpine.gameObject.SetActive(true);
			currentSpine.set(ObjectPool.GetResource<SkeletonDataAsset>(code.ToString()));
		}
		else
		{
			currentSprite.gameObject.SetActive(true);
			currentSpine.gameObject.SetActive(false);
			currentSprite.SetSprite(code.ToString());
		}

		// Levels are stored one above the shown bonus: oldLevel 3 shows "+2", and 1 or below hides
		// the label.
		if(1 < oldLevel)
		{
			currentLevel.gameObject.SetActive(true);
			currentLevel.text = "+"+(oldLevel-1);
		}
		else
		{
			currentLevel.gameObject.SetActive(false);
		}

		resultSprite.SetSprite(code.ToString());

		if(1 < newLevel)
		{
			resultLevel.text = "+"+(newLevel-1);
		}
		else
		{
			resultLevel.text = string.Empty;
		}

		// Stash shows the powder object in place of the result item. LevelDown and LevelKeep show
		// the result item.
		if(result == Item.UpgradeResult.Stash)
		{
			resultObj.SetActive(false);
			powderObj.SetActive(true);
		}

		else if(result == Item.UpgradeResult.LevelDown)
		{
			resultObj.SetActive(true);
			powderObj.SetActive(false);
		}

		else if(result == Item.UpgradeResult.LevelKeep)
		{
			resultObj.SetActive(true);
			powderObj.SetActive(false);
		}

		else if(result == Item.UpgradeResult.LevelUp)
		{
			sunshineObj.SetActive(true);
			var rot = sunshineObj.transform.localEulerAngles;
			// -36000 degrees over 200 seconds is 100 turns, and SetLoops(-1) repeats this without
			// end until it is killed.
			rot.z = -36000;
			sunshineObj.transform.DORotate(rot, 200, RotateMode.FastBeyond360)
				.SetLoops(-1)
				.SetId(sunshineObj);

			resultObj.SetActive(true);
			powderObj.SetActive(false);
		}
	}

	void OnDisable()
	{
		// Killing both ids stops the endless sunshine loop and any running progress tween when the
		// board goes away.
		DOTween.Kill(gameObject, false);
		DOTween.Kill(sunshineObj, false);
	}

	public void onClickOK(tk2dUIItem item)
	{
		// The board is hidden before the callback runs, so the callback may show it again.
		gameObject.SetActive(false);

		deleClickOK();
	}

	public void onClickCancel(tk2dUIItem item)
	{
		// Killing the progress tween stops its OnComplete from firing. The board itself stays
		// visible.
		DOTween.Kill(gameObject, false);

		deleClickCancel();
	}
}
