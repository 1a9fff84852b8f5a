// Stand-in for the Nextpeer tournament plug-in. No tournament server is reached: the dashboard
// starts a tournament at once, and the start program or a test raises its end.
using System;

public class NPTournamentStartDataContainer { }

public class Nextpeer
{
	public static string gameKey;
	public static Action<NPTournamentStartDataContainer> WillTournamentStartWithDetails;
	public static Action DidTournamentEnd;

	public static void Init (string gameKey) { Nextpeer.gameKey = gameKey; }

	public static void LaunchDashboard ()
	{
		WillTournamentStartWithDetails?.Invoke(new NPTournamentStartDataContainer());
	}
}
