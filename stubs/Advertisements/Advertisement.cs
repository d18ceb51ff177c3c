// Stand-in for Unity Ads (no ad network here): Advertisement, ShowOptions, ShowResult. Once initialized a video is ready,
// and a shown video finishes a frame later. Env GAME_ADS=skip makes it end Skipped; GAME_ADS=none makes it never ready.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get { return showing != null; } }
		static Action showing;

		static Advertisement()
		{
			Engine.OnReset += () => { isInitialized = false; Engine.OnUpdate -= showing; showing = null; };
		}

		static string Mode { get { return Environment.GetEnvironmentVariable("GAME_ADS"); } }

		public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }

		public static bool IsReady(string placementId = null) { return isInitialized && !isShowing && Mode != "none"; }

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			var callback = options == null ? null : options.resultCallback;
			if (!IsReady(placementId)) {
				if (callback != null) callback(ShowResult.Failed);
				return;
			}
			var result = Mode == "skip" ? ShowResult.Skipped : ShowResult.Finished;
			showing = () => {
				Engine.OnUpdate -= showing;
				showing = null;
				if (callback != null) callback(result);
			};
			Engine.OnUpdate += showing;
		}
	}
}
