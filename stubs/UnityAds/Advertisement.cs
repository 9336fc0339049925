// Stand-in for the Unity Ads SDK (an ad service): ready once initialised; Show plays nothing and
// reports Finished to the result callback, or Failed when no ad is ready.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		public static bool isSupported => true;
		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode = false) => initialized = true;

		public static bool IsReady(string zoneId = null) => initialized;

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(initialized ? ShowResult.Finished : ShowResult.Failed);
		}

		internal static void Reset() => initialized = false;
	}
}
