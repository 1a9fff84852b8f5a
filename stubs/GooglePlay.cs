// Stand-in for the Google Play Games / Android native plug-in. Sign-in and the game service are not
// rebuilt: this keeps in memory what the service would hold (the player's leaderboard scores, what
// was shown and unlocked) and answers the game's calls through the plug-in's events.
using System;
using System.Collections.Generic;

public class SA_Singleton<T> where T : class, new()
{
	private static T current;

	public static T instance
	{
		get
		{
			if (current == null)
				current = new T();
			return current;
		}
	}

	public static bool IsDestroyed { get { return current == null; } }
}

public class CEvent
{
	public string name;
	public object data;
	public object dispatcher;
}

// The listener base of the plug-in's classes: listeners are kept per event name.
public class EventDispatcher
{
	private Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener (string eventName, Action handler) { Listeners(eventName).Add(handler); }
	public void addEventListener (string eventName, Action<CEvent> handler) { Listeners(eventName).Add(handler); }
	public void removeEventListener (string eventName, Action handler) { Listeners(eventName).Remove(handler); }
	public void removeEventListener (string eventName, Action<CEvent> handler) { Listeners(eventName).Remove(handler); }

	// Calls the listeners of that name as they stood when it began, so one may remove itself.
	public void dispatch (string eventName, object data = null)
	{
		CEvent e = new CEvent { name = eventName, data = data, dispatcher = this };
		foreach (Delegate listener in Listeners(eventName).ToArray())
		{
			if (listener is Action)
				((Action)listener)();
			else
				((Action<CEvent>)listener)(e);
		}
	}

	private List<Delegate> Listeners (string eventName)
	{
		if (!listeners.ContainsKey(eventName))
			listeners[eventName] = new List<Delegate>();
		return listeners[eventName];
	}
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayConnection : EventDispatcher
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	// Signs the player in at once; the service answers "player_connected".
	public void connect ()
	{
		state = GPConnectionState.STATE_CONNECTED;
		dispatch("player_connected");
	}
}

public class GPScore
{
	public int score;
}

public class GPLeaderBoard
{
	// The player's score; the game asks only for all-time global scores, the one kind kept here.
	public GPScore playerScore;

	public GPScore GetCurrentPlayerScore (GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return playerScore;
	}
}

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GooglePlayManager : EventDispatcher
{
	// What the service holds, by the leaderboard name or id given, and what was shown and unlocked.
	public Dictionary<string, GPLeaderBoard> leaderBoards = new Dictionary<string, GPLeaderBoard>();
	public List<string> shownLeaderBoards = new List<string>();
	public List<string> reportedAchievements = new List<string>();

	public void submitScore (string leaderboardName, int score)
	{
		if (!leaderBoards.ContainsKey(leaderboardName))
			leaderBoards[leaderboardName] = new GPLeaderBoard();
		leaderBoards[leaderboardName].playerScore = new GPScore { score = score };
	}

	public GPLeaderBoard GetLeaderBoard (string leaderboardId)
	{
		GPLeaderBoard board;
		leaderBoards.TryGetValue(leaderboardId, out board);
		return board;
	}

	// Answers with "score_request_received"; the request succeeds when the leaderboard exists.
	public void loadPlayerCenteredScores (string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		dispatch("score_request_received", new GooglePlayResult { isSuccess = leaderBoards.ContainsKey(leaderboardId) });
	}

	public void showLeaderBoard (string leaderboardName) { shownLeaderBoards.Add(leaderboardName); }
	public void reportAchievement (string achievementName) { reportedAchievements.Add(achievementName); }
}

public class AndroidDialog : EventDispatcher
{
	// The dialog last created, whose buttons the start program or a test presses.
	public static AndroidDialog last;

	public static AndroidDialog Create (string title, string message, string yes, string no)
	{
		last = new AndroidDialog();
		return last;
	}

	// Buttons go from right to left, indices from 0; "complete" carries the pressed one's index.
	public void press (int buttonIndex)
	{
		dispatch("complete", buttonIndex);
	}
}

public class ImmersiveMode
{
	public bool enabled;

	public void EnableImmersiveMode () { enabled = true; }
}
