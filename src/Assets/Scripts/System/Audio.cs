using DarkTonic.MasterAudio;
using DG.Tweening;

// The game's sounds and music, played through MasterAudio by group name.
public static class Audio
{
	static PlaySoundResult _bgm;
	static string _bgmName;

	public static PlaySoundResult Play(string group, float delay = 0)
	{
		if (0 < delay)
		{
			DOVirtual.DelayedCall(delay, () => MasterAudio.PlaySound(group));
			return null;
		}
		return MasterAudio.PlaySound(group);
	}

	public static void PlayBGM(string name)
	{
		StopBGM(_bgmName);
		_bgmName = name;
		_bgm = MasterAudio.PlaySound(name);
	}

	public static void StopBGM(string name)
	{
		if (_bgm != null && _bgm.ActingVariation != null && name == _bgmName)
		{
			_bgm.ActingVariation.Stop();
			_bgm = null;
		}
	}
}
