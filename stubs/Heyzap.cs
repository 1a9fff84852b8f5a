// Stand-in for the Heyzap ads plug-in. No ad network is reached: show reports "show" with its tag
// to the listener set, and the start program or a test reports what the ad does next ("hide",
// "audio_starting", ...) through the same listener, as the user closing it would.
using System;

public class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;
	public static string publisherId;

	public static void start (string publisherId, int options)
	{
		HeyzapAds.publisherId = publisherId;
	}
}

public class HZInterstitialAd
{
	public static Action<string, string> displayListener;
	public static string shownTag;

	public static void setDisplayListener (Action<string, string> listener) { displayListener = listener; }

	public static void show (string tag)
	{
		if (displayListener == null)
			return;
		shownTag = tag;
		displayListener("show", tag);
	}
}

public class HZIncentivizedAd
{
	public static Action<string, string> displayListener;

	public static void setDisplayListener (Action<string, string> listener) { displayListener = listener; }
}
