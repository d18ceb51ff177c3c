// Stand-in for LeanTween: tweens on GameObjects, run by the DOTween stand-in's per-frame runner.
using System;
using DG.Tweening;
using UnityEngine;

public enum LeanTweenType { easeInCubic, easeOutCubic, easeInCirc, easeOutCirc }

public class LTDescr
{
	readonly Tween tween;
	internal LTDescr(Tween t, GameObject go)
	{
		tween = t.SetId(new LeanId(go));
		tween.ease = x => x;
	}

	public LTDescr setDelay(float delay) { tween.SetDelay(delay); return this; }
	public LTDescr setOnComplete(Action onComplete) { tween.OnComplete(onComplete.Invoke); return this; }
	public LTDescr setEase(LeanTweenType type)
	{
		tween.ease = type switch
		{
			LeanTweenType.easeInCubic => x => x * x * x,
			LeanTweenType.easeOutCubic => x => 1 - (1 - x) * (1 - x) * (1 - x),
			LeanTweenType.easeInCirc => x => 1 - MathF.Sqrt(1 - x * x),
			_ => x => MathF.Sqrt(1 - (x - 1) * (x - 1)),
		};
		return this;
	}
}

record LeanId(GameObject go);

public static class LeanTween
{
	public static void cancel(GameObject gameObject) { DOTween.Kill(new LeanId(gameObject)); }
	public static LTDescr scaleY(GameObject gameObject, float to, float time) { return new LTDescr(gameObject.transform.DOScaleY(to, time), gameObject); }
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return new LTDescr(gameObject.transform.DOLocalMoveY(to, time), gameObject); }
}
