// Stand-in for UnityEngine (Unity is not here): coroutines and what they yield (null, WaitForSeconds, WaitForFixedUpdate, a nested coroutine, an AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal int frames;
		internal Action onDone;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string byName;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
		internal Coroutine waiter;
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (!mb.go.Runs)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, byName = name };
			c.stack.Push(routine);
			all.Add(c);
			Step(c);
			return c;
		}

		public static void Stop(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (var c in all.ToArray()) if (c.owner == mb && !c.done && match(c)) End(c);
		}
		public static void StopAll(MonoBehaviour mb) { Stop(mb, c => true); }

		static void End(Coroutine c) { c.done = true; all.Remove(c); }

		// runs the coroutine until its next yield
		static void Step(Coroutine c)
		{
			c.frame = Engine.frameCount;
			c.wait = null;
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); End(c); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count > 0) continue;
					End(c);
					if (c.waiter != null && !c.waiter.done) Step(c.waiter);
					return;
				}
				var y = top.Current;
				if (y is IEnumerator e2) { c.stack.Push(e2); continue; }
				if (y is Coroutine sub)
				{
					if (sub.done) continue;
					sub.waiter = c;
				}
				if (y is WaitForSeconds w) c.until = Time.now + w.seconds;
				c.wait = y;
				return;
			}
		}

		// after Update, or (fixed) after a fixed step
		public static void Run(bool fixedStep)
		{
			foreach (var c in all.ToArray())
			{
				if (c.done) continue;
				var w = c.wait;
				bool go = fixedStep ? w is WaitForFixedUpdate
					: w is WaitForSeconds ? Time.now >= c.until - 1e-5 && c.frame != Engine.frameCount
					: w is AsyncOperation a ? a.isDone && c.frame != Engine.frameCount
					: !(w is Coroutine || w is WaitForFixedUpdate) && c.frame != Engine.frameCount;
				if (go) Step(c);
			}
		}
	}
}
