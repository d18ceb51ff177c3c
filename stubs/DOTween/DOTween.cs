// Stand-in for DOTween (DG.Tweening): DOTween, DOVirtual, Tween/Tweener, eases; tweens advance each frame on Engine.OnUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void DOSetter<T>(T pNewValue);
	public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, OutCirc, InOutCirc, OutExpo, OutBack, InOutBack }
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal object id, target;
		internal float duration, delay, elapsed;
		internal int loops = 1, loop;
		internal LoopType loopType;
		internal Func<float, float> ease;
		internal bool unscaled, paused, killed, started;
		internal TweenCallback onComplete;
		internal Func<Action<float>> begin;
		Action<float> apply;

		internal bool Matches(object o) { return !killed && o != null && (Equals(id, o) || Equals(target, o)); }
		static bool Dead(object o) { return o is UnityEngine.Object u && u == null; }

		internal void Step(float dt)
		{
			if (Dead(target) || Dead(id)) { killed = true; return; }
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0) return;
				dt = -delay;
				delay = 0;
			}
			Begin();
			elapsed += dt;
			if (duration <= 0) { Finish(); return; }
			while (elapsed >= duration && !killed)
			{
				if (loops >= 0 && loop + 1 >= loops) { Finish(); return; }
				loop++;
				elapsed -= duration;
			}
			if (!killed) Apply(elapsed / duration);
		}

		void Begin()
		{
			if (started) return;
			started = true;
			apply = begin?.Invoke();
		}

		void Apply(float f) { apply?.Invoke(ease(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f)); }

		void Finish()
		{
			Begin();
			if (loops > 0) loop = loops - 1;
			Apply(1);
			killed = true;
			onComplete?.Invoke();
		}

		internal void Kill(bool complete)
		{
			if (killed) return;
			if (complete && loops >= 0) Finish();
			else killed = true;
		}
	}

	public sealed class Tweener : Tween
	{
		internal Tweener(object target, float duration, Func<Action<float>> begin)
		{
			this.target = target;
			this.duration = duration;
			this.begin = begin;
		}
	}

	public sealed class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			Engine.OnUpdate += Update;
			Engine.OnReset += () => { tweens.Clear(); defaultEaseType = Ease.OutQuad; };
		}

		static void Update()
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.killed || t.paused) continue;
				try { t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
				catch (Exception e) { t.killed = true; Debug.LogWarning("DOTween: a tween was killed by " + e); }
			}
			tweens.RemoveAll(t => t.killed);
		}

		internal static T Add<T>(T t) where T : Tween
		{
			var e = defaultEaseType;
			t.ease = x => Eval(e, x);
			tweens.Add(t);
			return t;
		}

		internal static float Eval(Ease e, float t)
		{
			const float c1 = 1.70158f, c2 = c1 * 1.525f;
			switch (e)
			{
				case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
				case Ease.InOutSine: return (1 - MathF.Cos(t * MathF.PI)) / 2;
				case Ease.OutQuad: return t * (2 - t);
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
				case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.InOutCirc: return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (1 + MathF.Sqrt(1 - 4 * (1 - t) * (1 - t))) / 2;
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
				case Ease.OutBack: return 1 + (c1 + 1) * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
				case Ease.InOutBack: return t < 0.5f ? 2 * t * t * ((c2 + 1) * 2 * t - c2) : 1 + 2 * (t - 1) * (t - 1) * ((c2 + 1) * (2 * t - 2) + c2);
				default: return t;
			}
		}

		public static DOTween Init() { return new DOTween(); }
		public DOTween SetCapacity(int tweenersCapacity, int sequencesCapacity)
		{
			tweens.Capacity = Math.Max(tweens.Capacity, tweenersCapacity + sequencesCapacity);
			return this;
		}

		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return Add(new Tweener(null, duration, () => f => setter(startValue + (endValue - startValue) * f)));
		}

		public static void Kill(object targetOrId, bool complete = false)
		{
			foreach (var t in tweens.ToArray()) if (t.Matches(targetOrId)) t.Kill(complete);
		}
		public static void Pause(object targetOrId) { foreach (var t in tweens) if (t.Matches(targetOrId)) t.paused = true; }
		public static void Play(object targetOrId) { foreach (var t in tweens) if (t.Matches(targetOrId)) t.paused = false; }
		public static bool IsTweening(object targetOrId) { return tweens.Exists(t => t.Matches(targetOrId)); }
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return DOTween.Add(new Tweener(null, delay, null) { unscaled = ignoreTimeScale, onComplete = callback });
		}
	}
}
