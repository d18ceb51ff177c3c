// Stand-in for MasterAudio (DarkTonic, not here): plays nothing, records each sound played; a variation "plays" for one second.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		// The last sounds played, oldest first, for the text screen.
		public static readonly List<string> Played = new List<string>();
		public static float MasterVolumeLevel = 1f;

		static readonly List<SoundGroupVariation> playing = new List<SoundGroupVariation>();

		static MasterAudio()
		{
			Engine.OnReset += () =>
			{
				Played.Clear();
				playing.Clear();
				MasterVolumeLevel = 1f;
			};
		}

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f)
		{
			Played.Add(sType);
			if (Played.Count > 10)
				Played.RemoveAt(0);
			var variation = new SoundGroupVariation(sType, volumePercentage, delaySoundTime);
			playing.RemoveAll(v => !v.IsPlaying);
			playing.Add(variation);
			return new PlaySoundResult { SoundPlayed = true, ActingVariation = variation };
		}

		public static void StopAllOfSound(string sType)
		{
			foreach (var variation in playing)
				if (variation.group == sType)
					variation.Stop(false);
		}
	}

	public class PlaySoundResult
	{
		public bool SoundPlayed;
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation
	{
		const float Length = 1f;

		internal readonly string group;
		float volume, end;

		internal SoundGroupVariation(string group, float volume, float delay)
		{
			this.group = group;
			this.volume = volume;
			end = Time.time + delay + Length;
		}

		public bool IsPlaying { get { return volume > 0f && Time.time < end; } }

		public void Stop(bool stopEndDetection)
		{
			end = 0f;
		}

		public void FadeToVolume(float newVolume, float fadeTime)
		{
			volume = newVolume;
		}

		public void FadeOutNow()
		{
			volume = 0f;
		}
	}
}
