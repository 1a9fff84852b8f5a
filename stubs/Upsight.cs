// Stand-in for the Upsight promotion plug-in. No promotion can be had here: a content request fails
// through UpsightManager, and a badge request answers with the count held for its placement.
using System;
using System.Collections.Generic;

public class Upsight
{
	public static string appToken;
	public static int appOpenRequests;
	// Badge counts per placement, as the service would hold them; 0 where none is set.
	public static Dictionary<string, int> badgeCounts = new Dictionary<string, int>();

	public static void init (string appToken, string appSecret, string gcmProjectNumber) { Upsight.appToken = appToken; }
	public static void requestAppOpen () { appOpenRequests++; }

	public static void getContentBadgeNumber (string placementId)
	{
		int count;
		badgeCounts.TryGetValue(placementId, out count);
		UpsightManager.badgeCountRequestSucceededEvent?.Invoke(count);
	}

	public static void sendContentRequest (string placementId, bool showsOverlayImmediately, bool shouldAnimate)
	{
		UpsightManager.contentRequestFailedEvent?.Invoke(placementId, "no content can be had here");
	}
}

// The plug-in's callbacks; the stand-in raises them, and a test may raise them as the service would.
public class UpsightManager
{
	public static Action<int> badgeCountRequestSucceededEvent;
	public static Action<string> badgeCountRequestFailedEvent;
	public static Action<string, string> contentRequestFailedEvent;
	public static Action<string, string> contentDismissedEvent;
}
