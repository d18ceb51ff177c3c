using System;
using UnityEngine.Advertisements;

// Video ads through Unity Ads: the "resetSkill" and "gold" rewards, the revive.
public static class AD
{
	const string GameID = "1234567";

	public static void Init()
	{
		Advertisement.Initialize(GameID);
	}

	public static bool IsReadyVideoAD
	{
		get { return Advertisement.IsReady("rewardedVideo"); }
	}

	public static void ShowVideoAD(Action<ShowResult> onResult, bool skippable = false, string placement = null)
	{
		var options = new ShowOptions();
		options.resultCallback = onResult;
		Advertisement.Show(placement ?? (skippable ? "video" : "rewardedVideo"), options);
	}
}
