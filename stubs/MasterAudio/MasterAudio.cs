// Stand-in for MasterAudio (DarkTonic, not here): plays nothing, records each sound played; a variation "plays" for one second.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio
	{
		// The last sounds played (group names), oldest first, for the text screen.
		public static readonly List<string> Played = new List<string>();
		public static float MasterVolumeLevel = 1f;

		static MasterAudio()
		{
			Engine.OnReset += () =>
			{
				Played.Clear();
				MasterVolumeLevel = 1f;
			};
		}

		public static PlaySoundResult PlaySound(string sType)
		{
			Played.Add(sType);
			if (Played.Count > 10)
				Played.RemoveAt(0);
			return new PlaySoundResult { ActingVariation = new SoundGroupVariation() };
		}
	}

	public class PlaySoundResult
	{
		public SoundGroupVariation ActingVariation;
	}

	public class SoundGroupVariation
	{
		float volume = 1f, end = Time.time + 1f;

		public bool IsPlaying { get { return volume > 0f && Time.time < end; } }

		public void Stop(bool stopEndDetection = false)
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
