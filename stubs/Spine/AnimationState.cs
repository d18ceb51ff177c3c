// Stand-in for the Spine runtime (spine-csharp is not here): AnimationState, TrackEntry, Animation, Event, EventData and the CallBack builder.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class EventData
	{
		public string Name;
	}

	public class Event
	{
		public EventData Data;
		public string String = "";
		public int Int;
		internal float time;
	}

	public class Animation
	{
		public string Name;
		public float Duration;
		internal readonly List<Event> events = new List<Event>();
		internal readonly Dictionary<string, float[]> boxes = new Dictionary<string, float[]>();
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Time;
		internal float delay;
		internal TrackEntry next;
	}

	// Handlers set per animation name: Set(name) starts afresh, Get(name) adds to what is there.
	public class CallBack
	{
		readonly Dictionary<string, Entry> entries = new Dictionary<string, Entry>();

		public Entry Set(string animation)
		{
			return entries[animation] = new Entry();
		}

		public Entry Get(string animation)
		{
			Entry entry;
			return entries.TryGetValue(animation, out entry) ? entry : Set(animation);
		}

		internal Entry Find(TrackEntry track)
		{
			Entry entry;
			entries.TryGetValue(track.Animation.Name, out entry);
			return entry;
		}

		public class Entry
		{
			internal AnimationState.StartEndDelegate start;
			internal AnimationState.CompleteDelegate complete;
			internal AnimationState.EventDelegate @event;

			public Entry OnStart(AnimationState.StartEndDelegate handler) { start += handler; return this; }
			public Entry OnComplete(AnimationState.CompleteDelegate handler) { complete += handler; return this; }
			public Entry OnEvent(AnimationState.EventDelegate handler) { @event += handler; return this; }
		}
	}

	// Tracks of entries advancing with time: start when an entry becomes current, its events at their times,
	// complete at the end of each loop (a finished entry that does not loop stays current), end when it is replaced or cleared.
	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate Start, End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		public float TimeScale = 1f;
		public readonly CallBack CallBack = new CallBack();

		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = NewEntry(animationName, loop);
			SetCurrent(trackIndex, entry);
			return entry;
		}

		// Queued after the track's last entry: it starts when that one has played `delay` seconds (delay <= 0: its duration plus delay).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = NewEntry(animationName, loop);
			var last = GetCurrent(trackIndex);
			if (last == null)
			{
				SetCurrent(trackIndex, entry);
				return entry;
			}
			while (last.next != null)
				last = last.next;
			entry.delay = delay <= 0 ? last.Animation.Duration + delay : delay;
			last.next = entry;
			return entry;
		}

		public void ClearTrack(int trackIndex)
		{
			var current = GetCurrent(trackIndex);
			if (current == null)
				return;
			tracks[trackIndex] = null;
			if (End != null)
				End(this, trackIndex);
		}

		public void ClearTracks()
		{
			for (int i = 0; i < tracks.Count; i++)
				ClearTrack(i);
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int i = 0; i < tracks.Count; i++)
			{
				var entry = tracks[i];
				if (entry == null)
					continue;
				float last = entry.Time, now = last + delta;
				entry.Time = now;
				if (!Advance(i, entry, last, now))
					continue;
				var next = entry.next;
				if (next != null && now >= next.delay)
					SetCurrent(i, next);
			}
		}

		// Fires the events and completions in [last, now); false when a handler replaced the entry.
		bool Advance(int track, TrackEntry entry, float last, float now)
		{
			float duration = Math.Max(entry.Animation.Duration, 0.01f);
			int firstLoop = (int)(last / duration), lastLoop = entry.Loop ? (int)(now / duration) : 0;
			for (int loop = firstLoop; loop <= lastLoop; loop++)
			{
				foreach (var e in entry.Animation.events)
				{
					float at = loop * duration + e.time;
					if (at < last || at >= now)
						continue;
					var handlers = CallBack.Find(entry);
					if (handlers != null && handlers.@event != null)
						handlers.@event(this, track, e);
					if (Event != null)
						Event(this, track, e);
					if (tracks[track] != entry)
						return false;
				}
				float end = (loop + 1) * duration;
				if (last < end && end <= now)
				{
					var handlers = CallBack.Find(entry);
					if (handlers != null && handlers.complete != null)
						handlers.complete(this, track, loop + 1);
					if (Complete != null)
						Complete(this, track, loop + 1);
					if (tracks[track] != entry)
						return false;
				}
			}
			return true;
		}

		TrackEntry NewEntry(string animationName, bool loop)
		{
			var animation = data.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName);
			return new TrackEntry { Animation = animation, Loop = loop };
		}

		void SetCurrent(int trackIndex, TrackEntry entry)
		{
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			ClearTrack(trackIndex);
			tracks[trackIndex] = entry;
			var handlers = CallBack.Find(entry);
			if (handlers != null && handlers.start != null)
				handlers.start(this, trackIndex);
			if (Start != null)
				Start(this, trackIndex);
		}
	}
}
