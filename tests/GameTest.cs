using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a fresh install on an Android phone, with the levels built as the start
// program builds them; Dispose destroys what it made.
public abstract class GameTest : IDisposable
{
	protected SingletonPlayerPref prefs = SingletonPlayerPref.Instance;
	protected GooglePlayManager play = SA_Singleton<GooglePlayManager>.instance;
	protected List<Notification> notes = new List<Notification>();
	private List<NotificationType> heard = new List<NotificationType>();
	private GameObject app;

	protected GameTest ()
	{
		Application.platform = RuntimePlatform.Android;
		Application.sceneBuilder = Scenes.Build;
		Application.hasQuit = false;
		Time.timeScale = 1f;
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		UICamera.genericEventHandler = null;
		HZInterstitialAd.shownTag = null;
		play.leaderBoards.Clear();
		play.shownLeaderBoards.Clear();
		play.reportedAchievements.Clear();
		prefs.PlayerConnected = prefs.PlayerConnectionAttempts = prefs.HighScore = 0;
		prefs.SoundOption = 1;
		prefs.TutorialShowedToPlayer = prefs.Multiplayer = prefs.ShouldFadeIn = prefs.ShouldShowLeaderboard = false;
	}

	// Starts the game as the start program does: AppEventHandler loads MainMenu, the promotion's
	// interstitial is closed, and MainMenu's scripts start.
	protected void StartApp ()
	{
		app = new GameObject("AppEventHandler");
		app.AddComponent<AppEventHandler>();
		Engine.Step(0.1f);
		HZInterstitialAd.displayListener("hide", "main-menu");
		Engine.Step(0.1f);
	}

	protected void Load (string level)
	{
		Application.LoadLevel(level);
		Engine.Step(0.1f);
	}

	protected void Run (float seconds)
	{
		for (float t = 0f; t < seconds; t += 0.1f)
			Engine.Step(0.1f);
	}

	protected void Listen (NotificationType type)
	{
		heard.Add(type);
		NotificationCenter.defaultCenter.addListener(notes.Add, type);
	}

	protected void Post (Notification note)
	{
		NotificationCenter.defaultCenter.postNotification(note);
	}

	public void Dispose ()
	{
		foreach (NotificationType type in heard)
			NotificationCenter.defaultCenter.removeListener(notes.Add, type);
		if (app != null)
			GameObject.Destroy(app);
		Application.LoadLevel("");
	}
}
