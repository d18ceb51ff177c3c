/*
 * Pulses a skill-point indicator while the current character has unspent points, and can also keep
 * the text set to the remaining count; both loops poll every 0.1 seconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class UISkillPointAlert : MonoBehaviour
{
	public TextMeshPro spText;
	public bool showLeftPoint = false;

	public void OnEnable()
	{
		spText.gameObject.SetActive(false);
		// Coroutines are started by name so that stopping them by name first prevents a second
		// loop from running after re-enabling.
		StopCoroutine("coSPUpdate");
		StartCoroutine("coSPUpdate");

		if (showLeftPoint)
		{
			StopCoroutine("coLeftSPUpdate");
			StartCoroutine("coLeftSPUpdate");
		}
	}

	public void OnDisable()
	{
		// Every tween is tagged with the text object, so this kills any pending pop or fade.
		DOTween.Kill(spText.gameObject);
	}

	IEnumerator coSPUpdate()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.1f);

			if (null != Character.Current && 0 < Character.Current.SkillPoint)
			{
				spText.gameObject.SetActive(true);
				spText.transform.localScale = Vector3.one * 1.4f;
				spText.SetAlpha(1f);
				// Pops from 1.4x to 1x in 0.4 s, then fades out over 0.25 s; the 1 s wait plus the
				// 0.1 s poll spaces the pulses about 1.1 s apart.
				spText.transform.DOScale(Vector3.one, 0.4f)
				.SetEase(Ease.OutSine)
				.OnComplete( () => {
					DOTween.To((value) => spText.SetAlpha(value), 1f, 0f, 0.25f)
					.SetId(spText.gameObject);
				})
				.SetId(spText.gameObject);
				yield return new WaitForSeconds(1);
			}
			else
			{
				spText.gameObject.SetActive(false);
			}
		}
	}

	IEnumerator coLeftSPUpdate()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.1f);
			if (null != Character.Current)
				spText.SetText(Character.Current.SkillPoint);
		}
	}
}
