// Stand-in for DOTween (DG.Tweening): tween settings, tween control and the shortcuts on Transform and TextMeshPro.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
	public enum RotateMode { Fast, FastBeyond360 }
	public enum PathType { CatmullRom }
	public enum PathMode { Sidescroller2D }

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = x => DOTween.Eval(ease, x); return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false) { t?.Kill(complete); }
		public static bool IsPlaying(this Tween t) { return t != null && !t.killed && !t.paused; }
	}

	public static class ShortcutExtensions
	{
		// Tweens get() toward end(start); axis 0 or 1 writes that axis only, -1 all three.
		static Tweener Go(Transform t, float d, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, int axis = -1)
		{
			return DOTween.Add(new Tweener(t, d, () =>
			{
				Vector3 s = get(), e = end(s);
				return f =>
				{
					Vector3 v = s + (e - s) * f, c = get();
					set(axis == 0 ? new Vector3(v.x, c.y, c.z) : axis == 1 ? new Vector3(c.x, v.y, c.z) : v);
				};
			}));
		}

		static float Near(float from, float to) { return ((to - from) % 360 + 540) % 360 - 180; }
		static Vector3 Near(Vector3 s, Vector3 e) { return s + new Vector3(Near(s.x, e.x), Near(s.y, e.y), Near(s.z, e.z)); }

		public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return Go(t, duration, () => t.position, v => t.position = v, s => new Vector3(s.x, endValue, s.z), 1);
		}
		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return Go(t, duration, () => t.localPosition, v => t.localPosition = v, s => endValue);
		}
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return Go(t, duration, () => t.localPosition, v => t.localPosition = v, s => new Vector3(endValue, s.y, s.z), 0);
		}
		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return Go(t, duration, () => t.localPosition, v => t.localPosition = v, s => new Vector3(s.x, endValue, s.z), 1);
		}
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return Go(t, duration, () => t.localScale, v => t.localScale = v, s => endValue);
		}
		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
		{
			return Go(t, duration, () => t.localScale, v => t.localScale = v, s => new Vector3(endValue, s.y, s.z), 0);
		}
		public static Tweener DOScaleY(this Transform t, float endValue, float duration)
		{
			return Go(t, duration, () => t.localScale, v => t.localScale = v, s => new Vector3(s.x, endValue, s.z), 1);
		}
		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Go(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, s => mode == RotateMode.FastBeyond360 ? endValue : Near(s, endValue));
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Go(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, s => mode == RotateMode.FastBeyond360 ? endValue : Near(s, endValue));
		}

		// A Catmull-Rom curve from the current position through the points, at even speed along its chords.
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
		{
			return DOTween.Add(new Tweener(t, duration, () =>
			{
				var p = new List<Vector3> { t.position };
				p.AddRange(path);
				var len = new float[p.Count];
				for (int i = 1; i < p.Count; i++) len[i] = len[i - 1] + Vector3.Distance(p[i - 1], p[i]);
				return f =>
				{
					float at = f * len[p.Count - 1];
					int i = 1;
					while (i < p.Count - 1 && len[i] < at) i++;
					float u = len[i] > len[i - 1] ? (at - len[i - 1]) / (len[i] - len[i - 1]) : 1;
					Vector3 a = p[Math.Max(i - 2, 0)], b = p[i - 1], c = p[i], e = p[Math.Min(i + 1, p.Count - 1)];
					t.position = (b * 2 + (c - a) * u + (a * 2 - b * 5 + c * 4 - e) * (u * u) + (b * 3 - a - c * 3 + e) * (u * u * u)) * 0.5f;
				};
			}));
		}

		public static Tweener DOFade(this TMP_Text t, float endValue, float duration)
		{
			return DOTween.Add(new Tweener(t, duration, () =>
			{
				float s = t.color.a;
				return f => { Color c = t.color; c.a = s + (endValue - s) * f; t.color = c; };
			}));
		}
	}
}
