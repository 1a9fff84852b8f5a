/*
 * Checks the app's event handler one behaviour a test: each sets prefs or plug-in records, raises
 * what the phone, a plug-in or the frame loop would, and asserts on prefs, plug-in records, posted
 * notes or the loaded level. Plug-in events are direct calls, so their effects are checked at
 * once; Back and fades need frames stepped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AppEventHandlerTests : GameTest
{
	[Fact]
	public void StartSetsUpThePhoneAndLoadsMainMenu ()
	{
		// Sound off must leave AudioListener.pause on; the zeroed flags and nulled keys show that
		// starting set them.
		prefs.SoundOption = 0;
		prefs.SecondPlanePurchased = 0;
		HeyzapAds.publisherId = Upsight.appToken = Nextpeer.gameKey = null;
		StartApp();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.True(SA_Singleton<ImmersiveMode>.instance.enabled);
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { prefs.SecondPlanePurchased, prefs.ThirdPlanePurchased, prefs.FourthPlanePurchased, prefs.UnlockAllPurchased });
		Assert.NotNull(HeyzapAds.publisherId);
		Assert.NotNull(Upsight.appToken);
		Assert.NotNull(Nextpeer.gameKey);
		Assert.Equal("main-menu", HZInterstitialAd.shownTag);
		Assert.True(AudioListener.pause);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("AppEventHandler"));
	}

	/// <summary>
	/// Tries rise by one on each connection made: connected before, or fewer than three tries,
	/// connects (0, 2 gives 3; 1, 5 gives 6), while 0, 3 stays at 3 unconnected.
	/// </summary>
	[Theory]
	[InlineData(0, 2, 3)]
	[InlineData(0, 3, 3)]
	[InlineData(1, 5, 6)]
	public void ConnectsWhenConnectedBeforeOrAfterFewerThanThreeTries (int connected, int tries, int triesAfter)
	{
		prefs.PlayerConnected = connected;
		prefs.PlayerConnectionAttempts = tries;
		StartApp();
		Assert.Equal(triesAfter, prefs.PlayerConnectionAttempts);
		Assert.Equal(triesAfter > tries, GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED);
	}

	[Fact]
	public void BackButtonQuitsOnlyOnButtonOne ()
	{
		StartApp();
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		// Index 0 leaves the app running; only index 1 reaches Application.Quit.
		AndroidDialog.last.press(0);
		Assert.False(Application.hasQuit);
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(0.1f);
		AndroidDialog.last.press(1);
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void PauseSavesAndResumeReportsAppOpenAndReappliesSound ()
	{
		StartApp();
		GameObject app = GameObject.Find("AppEventHandler");
		prefs.HighScore = 700;
		app.SendMessage("OnApplicationPause", true);
		// PlayerPrefs.Save writes key=value lines, so this shows the pause saved.
		Assert.Contains("HighScore=700", File.ReadAllLines(PlayerPrefs.path));
		int appOpens = Upsight.appOpenRequests;
		prefs.SoundOption = 0;
		app.SendMessage("OnApplicationPause", false);
		Assert.Equal(appOpens + 1, Upsight.appOpenRequests);
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void TheNextRunStartsFromWhatTheQuitSaved ()
	{
		// A fresh folder starts with no PlayerPrefs.txt; both runs share it, so the second reads
		// what the first saved at quit.
		string folder = Directory.CreateTempSubdirectory().FullName;
		string first = RunStart(folder), second = RunStart(folder);
		Assert.Contains("Level loaded: HowToPlay", first);
		Assert.Contains("Saved before: tutorial shown True, connection tries 1", second);
		Assert.DoesNotContain("HowToPlay", second);
	}

	private static string RunStart (string folder)
	{
		// A separate process loads PlayerPrefs anew each run; reading output to the end before
		// WaitForExit keeps a full pipe from stalling it.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Scenes).Assembly.Location) { WorkingDirectory = folder, RedirectStandardOutput = true };
		using (Process run = Process.Start(start))
		{
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			Assert.Equal(0, run.ExitCode);
			return output;
		}
	}

	[Fact]
	public void SignInShowsAPendingBoardOnceSubmitsTheScoreAndReportsReachedAchievements ()
	{
		// 1200 passes the first three thresholds; they are reported at start and again on this
		// sign-in, hence the list twice.
		prefs.HighScore = 1200;
		prefs.ShouldShowLeaderboard = true;
		StartApp();
		SA_Singleton<GooglePlayConnection>.instance.connect();
		Assert.Equal(new[] { AppEventHandler.LeaderboardName }, play.shownLeaderBoards);
		Assert.Equal(1200, play.GetLeaderBoard(AppEventHandler.LeaderboardName).playerScore.score);
		string[] firstThree = AppEventHandler.Achievements.Take(3).ToArray();
		Assert.Equal(firstThree.Concat(firstThree), play.reportedAchievements);
	}

	/// <summary>
	/// 300 is the first threshold: 299 reports none, 300 one, 2000 the first five.
	/// </summary>
	[Theory]
	[InlineData(299, 0)]
	[InlineData(300, 1)]
	[InlineData(2000, 5)]
	public void AnAchievementIsReportedFromItsThresholdOn (int highScore, int reported)
	{
		prefs.HighScore = highScore;
		StartApp();
		Assert.Equal(AppEventHandler.Achievements.Take(reported), play.reportedAchievements);
	}

	/// <summary>
	/// Against a HighScore of 500: a board of 800 raises HighScore and posts one OnScoreLoaded with
	/// nothing submitted; a board of 400 keeps 500 and submits it under LeaderboardName.
	/// </summary>
	[Theory]
	[InlineData(800, 800, 0)]
	[InlineData(400, 500, 500)]
	public void ScoreSyncKeepsTheHigherScore (int board, int highScore, int submitted)
	{
		StartApp();
		Listen(NotificationType.OnScoreLoaded);
		prefs.HighScore = 500;
		// Clearing drops what starting submitted, so the named board holds only this sync's
		// result.
		play.leaderBoards.Clear();
		play.submitScore(AppEventHandler.LeaderboardId, board);
		play.loadPlayerCenteredScores(AppEventHandler.LeaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		Assert.Equal(highScore, prefs.HighScore);
		Assert.Equal(board > 500 ? 1 : 0, notes.Count);
		GPLeaderBoard named = play.GetLeaderBoard(AppEventHandler.LeaderboardName);
		Assert.Equal(submitted, named == null ? 0 : named.playerScore.score);
	}

	[Fact]
	public void ScoreSyncIgnoresAFailedResultAndAMissingBoardOrScore ()
	{
		StartApp();
		prefs.HighScore = 500;
		play.leaderBoards.Clear();
		play.submitScore(AppEventHandler.LeaderboardId, 800);
		// Three answers are ignored in turn: a failed result, a board with no player score, and no
		// board at all; none changes HighScore or submits.
		play.dispatch("score_request_received", new GooglePlayResult { isSuccess = false });
		play.leaderBoards[AppEventHandler.LeaderboardId] = new GPLeaderBoard();
		play.dispatch("score_request_received", new GooglePlayResult { isSuccess = true });
		play.leaderBoards.Clear();
		play.dispatch("score_request_received", new GooglePlayResult { isSuccess = true });
		Assert.Equal(500, prefs.HighScore);
		Assert.Empty(play.leaderBoards);
	}

	[Fact]
	public void SignOutResetsConnectionAndTries ()
	{
		StartApp();
		SA_Singleton<GooglePlayConnection>.instance.dispatch("player_disconnected");
		Assert.Equal(0, prefs.PlayerConnected);
		Assert.Equal(0, prefs.PlayerConnectionAttempts);
	}

	[Fact]
	public void BadgeCountIsStoredAndPostedInOneReusedMessage ()
	{
		Upsight.badgeCounts["more_games"] = 4;
		Listen(NotificationType.OnBadgeUpdate);
		StartApp();
		Assert.Equal(4, prefs.Badge);
		UpsightManager.badgeCountRequestSucceededEvent(7);
		Assert.Equal(7, prefs.Badge);
		Assert.Equal(2, notes.Count);
		// Both updates post the same Notification object.
		Assert.Same(notes[0], notes[1]);
	}

	[Fact]
	public void FailedOrEmptyPromotionFallsBackToTheMainMenuInterstitial ()
	{
		StartApp();
		// Failures of "cross" and "more_games" and a no-content dismissal fall back to the
		// interstitial; another placement's failure or a user dismissal shows nothing.
		foreach (Action promotion in new Action[] { () => UpsightManager.contentRequestFailedEvent("cross", "error"),
		                                            () => UpsightManager.contentRequestFailedEvent("more_games", "error"),
		                                            () => UpsightManager.contentDismissedEvent("any", "NoContentTriggeredDismiss") })
		{
			HZInterstitialAd.shownTag = null;
			promotion();
			Assert.Equal("main-menu", HZInterstitialAd.shownTag);
		}
		HZInterstitialAd.shownTag = null;
		UpsightManager.contentRequestFailedEvent("other", "error");
		UpsightManager.contentDismissedEvent("cross", "UserDismiss");
		Assert.Null(HZInterstitialAd.shownTag);
	}

	[Fact]
	public void FirstTournamentDisablesTheButtonsAndFadesIntoTheTutorial ()
	{
		StartApp();
		// LaunchDashboard raises the tournament start at once; the first one disables the buttons
		// and starts a fade, so the level changes only after FadeTime 1 s, here 1.1 s.
		Nextpeer.LaunchDashboard();
		Assert.True(prefs.TutorialShowedToPlayer);
		Assert.False(GameObject.Find("Go1").GetComponent<BoxCollider>().enabled);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Run(1.1f);
		Assert.Equal("HowToPlay", Application.loadedLevelName);
	}

	[Fact]
	public void LaterTournamentLoadsGamePlayAtOnceWithoutAFaderAndItsEndShowsTheScoreMenuAd ()
	{
		prefs.TutorialShowedToPlayer = true;
		StartApp();
		// Scenes.Build makes nothing for "Tournament", so no SceneFade exists and GamePlay loads
		// at once.
		Load("Tournament");
		Nextpeer.LaunchDashboard();
		Assert.Equal("GamePlay", Application.loadedLevelName);
		Assert.True(prefs.ShouldFadeIn);
		Nextpeer.DidTournamentEnd();
		Assert.Equal("score-menu", HZInterstitialAd.shownTag);
	}

	[Fact]
	public void InterstitialFreezesTheGameAndPausesSoundOnlyWhenItIsOn ()
	{
		StartApp();
		Action<string, string> ad = HZInterstitialAd.displayListener;
		ad("show", "main-menu");
		Assert.Equal(0f, Time.timeScale);
		ad("hide", "main-menu");
		Assert.Equal(1f, Time.timeScale);
		ad("audio_starting", "main-menu");
		Assert.True(AudioListener.pause);
		ad("audio_finished", "main-menu");
		Assert.False(AudioListener.pause);
		prefs.SoundOption = 0;
		AudioListener.pause = true;
		ad("audio_finished", "main-menu");
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void RewardedVideoMarksItsShowingAndPostsItsOutcome ()
	{
		StartApp();
		Listen(NotificationType.OnVideoShown);
		Action<string, string> ad = HZIncentivizedAd.displayListener;
		// Show marks the reward as showing and freezes time; the outcome posts OnVideoShown with
		// true for a completed view and false for a failure.
		ad("show", "video");
		Assert.True(prefs.VideoRewardShown);
		Assert.Equal(0f, Time.timeScale);
		ad("hide", "video");
		Assert.False(prefs.VideoRewardShown);
		Assert.Equal(1f, Time.timeScale);
		ad("incentivized_result_complete", "video");
		Assert.True(((BoolNotification)notes.Single()).varBool);
		ad("failed", "video");
		Assert.False(((BoolNotification)notes[1]).varBool);
	}

	[Fact]
	public void DisableAllButtonsTurnsOffTheActiveButtonsOnly ()
	{
		Load("MainMenu");
		// Found before deactivating, since Find skips inactive objects; a null panel must be
		// accepted, and inactive buttons keep their colliders since the children query skips them.
		GameObject hidden = GameObject.Find("Lock3");
		hidden.SetActive(false);
		AppEventHandler.DisableAllButtons(null);
		AppEventHandler.DisableAllButtons(GameObject.Find("Panel"));
		Assert.False(GameObject.Find("Go1").GetComponent<BoxCollider>().enabled);
		Assert.True(hidden.GetComponent<BoxCollider>().enabled);
	}
}
