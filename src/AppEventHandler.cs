/*
 * Runs once at app start and then persists across scenes, wiring platform services to the game's
 * shared state. Start sets frame rate and immersive mode and registers Google Play listeners
 * before attempting a connection. On Android or iPhone it also starts the Heyzap, Upsight and
 * Nextpeer SDKs, then hands off to the MainMenu scene. SDK callbacks write results into
 * SingletonPlayerPref and post NotificationCenter messages that other objects listen for. Ad
 * display callbacks freeze Time.timeScale and pause audio while an ad is on screen, and prefs are
 * saved on pause and quit.
 */
using System;
using UnityEngine;

public class AppEventHandler : MonoBehaviour {	
	
	/// <summary>
	/// Index-aligned with AchievementPoints: Achievements[i] is reported once the high score
	/// reaches AchievementPoints[i], so both arrays must keep the same length and order.
	/// </summary>
	public static readonly string[] Achievements = new string[] {"achievement_junior_flight_officer",
                                                                 "achievement_flight_officer", "achievement_first_officer", "achievement_captain",
                                                                 "achievement_senior_captain"};
	
	/// <summary>
	/// Ascending score thresholds; a high score of 1200 meets the first three (300, 600, 1000) and
	/// reports the matching three achievements.
	/// </summary>
	public static readonly int[] AchievementPoints = new int[] {300, 600, 1000, 1500, 2000};
	
	/// <summary>
	/// The name is used for submitting and showing the leaderboard, while LeaderboardId is used for
	/// loading and looking up the player's score.
	/// </summary>
	public const string LeaderboardName  = "leaderboard_high_score";
	public const string LeaderboardId = "YOUR_LEADERBOARD_ID";
	
	private const string androidAppToken = "YOUR_UPSIGHT_APP_TOKEN";
	private const string androidAppSecret = "YOUR_UPSIGHT_APP_SECRET";
	
	private bool firstAppLaunch;
	/// <summary>
	/// Set in Start; it gates every SDK call, the Escape quit dialog, the resume-time Upsight
	/// request and the listener removal in OnDestroy.
	/// </summary>
	private bool isiOSorAndroid;

	/// <summary>
	/// Created lazily on first use and then reused for every later post.
	/// </summary>
	private Notification badgeMessage;
	private Notification scoreMessage;
	private BoolNotification videoMessage;
	
	private void Start ()
	{
		FirstAppLaunch = true;
		
		// Created up front because IncentivizedAdDisplayListener sets its varBool and reposts this
		// same instance.
		videoMessage = new BoolNotification(NotificationType.OnVideoShown, false);
		Application.targetFrameRate = 60;
		
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		
		// Add code to execute when an event is triggered.
		// Every event is broadcasted across the app using this class.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
		// These listeners are registered before connect() below, so the callbacks are in place
		// when the connection result arrives.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
		SA_Singleton<GooglePlayManager>.instance.addEventListener("score_request_received", OnScoreReceived);
		
		//connecting to Google Play Games Services when the app launches
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) 
			OnPlayerConnected();
		
		// A connection is tried if the player was connected before, or if fewer than 3 tries have
		// been made. For a player who never connects, launches with attempts 0, 1 and 2 all
		// connect; at 3 it stops until OnPlayerDisconnected resets the counter.
		if (SingletonPlayerPref.Instance.PlayerConnected > 0 || SingletonPlayerPref.Instance.PlayerConnectionAttempts < 3)
		{
			SingletonPlayerPref.Instance.PlayerConnectionAttempts++;
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
		
		// Remove this code if the game is intended to purchased using in game purchased.
		// All variables should be 0 by default. Changing them to 1 means the user has purchased
		// that item. In your app they should be set to 1 only after a successful purchase
		// Converting all to int to make things easier when saving to player prefs
		SingletonPlayerPref.Instance.SecondPlanePurchased = 1;
		SingletonPlayerPref.Instance.ThirdPlanePurchased = 1;
		SingletonPlayerPref.Instance.FourthPlanePurchased = 1;
		SingletonPlayerPref.Instance.UnlockAllPurchased = 1;
		
		isiOSorAndroid = Application.platform == RuntimePlatform.Android ||
						 Application.platform == RuntimePlatform.IPhonePlayer;
		
		if (isiOSorAndroid)
		{
			HeyzapAds.start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
			HZInterstitialAd.setDisplayListener(InterstitialAdDisplayListener);
			HZIncentivizedAd.setDisplayListener (IncentivizedAdDisplayListener);
			
			// After init, an app-open request is sent and a badge count is requested for
			// "more_games"; the count comes back through badgeCountRequestSucceededEvent.
			Upsight.init(androidAppToken, androidAppSecret, null);
			Upsight.requestAppOpen();
			Upsight.getContentBadgeNumber("more_games");
			
			Nextpeer.Init("YOUR_NEXTPEER_GAME_KEY");
			Nextpeer.WillTournamentStartWithDetails += willTournamentStartWithDetails;
			Nextpeer.DidTournamentEnd += DidTournamentEnd;
		}
		
		// Requests the "cross" placement; a failed request or an empty dismissal falls back to a
		// Heyzap interstitial in the handlers below.
		ShowPromotion();
		SetAudioConfig();
		
		// Keeps this object, and with it every listener registered here, alive through the
		// MainMenu load that follows; it must run before LoadLevel.
		DontDestroyOnLoad(gameObject);
		Application.LoadLevel("MainMenu");
	}

	private void OnEnable ()
	{
		// Upsight events follow the component's enabled state, subscribed here and removed in
		// OnDisable.
		UpsightManager.badgeCountRequestSucceededEvent += badgeCountRequestSucceededEvent;
		UpsightManager.badgeCountRequestFailedEvent += badgeCountRequestFailedEvent;
		UpsightManager.contentRequestFailedEvent += contentRequestFailedEvent;
		UpsightManager.contentDismissedEvent += contentDismissedEvent;
	}
	
	private void OnDisable ()
	{
		UpsightManager.badgeCountRequestSucceededEvent -= badgeCountRequestSucceededEvent;
		UpsightManager.badgeCountRequestFailedEvent -= badgeCountRequestFailedEvent;
		UpsightManager.contentRequestFailedEvent -= contentRequestFailedEvent;
		UpsightManager.contentDismissedEvent -= contentDismissedEvent;
	}

	private void Update ()
	{
		// Escape maps to the Android back button. Each press creates a new dialog and subscribes
		// OnQuitDialogComplete to it.
		if (isiOSorAndroid && Input.GetKeyUp(KeyCode.Escape))
		{
			AndroidDialog dialog = AndroidDialog.Create("Quit", "Are you sure you want to quit app?", "No", "Yes");
            dialog.addEventListener("complete", OnQuitDialogComplete);
		}
	}
	
	/// <summary>
	/// Unsubscribes from the dialog that raised the event, then quits only when button index 1 was
	/// pressed.
	/// </summary>
	private void OnQuitDialogComplete (CEvent e)
	{
		 (e.dispatcher as AndroidDialog).removeEventListener("complete", OnQuitDialogComplete);

        // Buttons go from right to left, Button Index values from 0 to n
        if ((int)e.data == 1)
            Application.Quit();
	}
	
	/// <summary>
	/// Pausing saves prefs. Resuming re-sends the Upsight app-open request on mobile and reapplies
	/// the saved sound option to AudioListener.pause.
	/// </summary>
	private void OnApplicationPause (bool paused)
	{
		if (paused)
		{
			SingletonPlayerPref.Instance.Save();
		}
		else
		{
			if (isiOSorAndroid)
				Upsight.requestAppOpen();
			SetAudioConfig();
		}
	}
	
	private void OnApplicationQuit ()
	{
		SingletonPlayerPref.Instance.Save();
	}
	
	/// <summary>
	/// Removal is skipped for any Google Play singleton already reported destroyed.
	/// </summary>
	private void OnDestroy ()
	{
		if (isiOSorAndroid)
		{
			if (!SA_Singleton<GooglePlayConnection>.IsDestroyed)
			{
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
			}
			
			if (!SA_Singleton<GooglePlayManager>.IsDestroyed)
				SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_request_received", OnScoreReceived);
		
			Nextpeer.WillTournamentStartWithDetails -= willTournamentStartWithDetails;
			Nextpeer.DidTournamentEnd -= DidTournamentEnd;
		}
		
	}
	
	public bool FirstAppLaunch
	{
		get { return firstAppLaunch; }
		set { firstAppLaunch = value; }
	}
	
	/// <summary>
	/// Reads only the PlayerConnected flag that the Google Play connect and disconnect callbacks
	/// maintain.
	/// </summary>
	public static bool IsPlayerGameCenterAuthenticated ()
	{
		return SingletonPlayerPref.Instance.PlayerConnected > 0;
	}
	
	/// <summary>
	/// Treats every BoxCollider in the panel and its children as a button and disables it; a null
	/// panel does nothing.
	/// </summary>
	public static void DisableAllButtons (GameObject panel)
	{
		if (panel != null)
		{
			BoxCollider[] buttons = panel.GetComponentsInChildren<BoxCollider>();
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].enabled = false;
			}
		}
	}
	
	private void ShowPromotion ()
	{
		if (isiOSorAndroid)
			Upsight.sendContentRequest("cross", false, true);
	}
	
	/// <summary>
	/// A failed request for either placement shows the same "main-menu" interstitial.
	/// </summary>
	private void contentRequestFailedEvent (string placement, string error)
	{
		if (placement == "cross")
			HZInterstitialAd.show("main-menu");
		else if (placement == "more_games")
			HZInterstitialAd.show("main-menu");
	}
	
	/// <summary>
	/// Any dismissal of type NoContentTriggeredDismiss shows the "main-menu" interstitial, whatever
	/// the placement.
	/// </summary>
	private void contentDismissedEvent (string placement, string dismissType)
	{
		if (placement == "cross" && dismissType == "NoContentTriggeredDismiss")
			HZInterstitialAd.show("main-menu");
		else if (dismissType == "NoContentTriggeredDismiss")
			HZInterstitialAd.show("main-menu");
	}
	
	/// <summary>
	/// Stores the count before posting OnBadgeUpdate, so listeners that react to the message can
	/// read Badge from prefs.
	/// </summary>
	private void badgeCountRequestSucceededEvent (int badgeCount)
	{
		if (badgeMessage == null)
			badgeMessage = new Notification(NotificationType.OnBadgeUpdate);
		
		SingletonPlayerPref.Instance.Badge = badgeCount;
		NotificationCenter.defaultCenter.postNotification(badgeMessage);
	}
	
	/// <summary>
	/// Failures are ignored, and the stored Badge value is left unchanged.
	/// </summary>
	private void badgeCountRequestFailedEvent (string error)
	{
	}

	/// <summary>
	/// A SoundOption above 0 means sound is on; otherwise all audio is paused globally.
	/// </summary>
	private void SetAudioConfig ()
	{
		bool areSoundsAllowed = SingletonPlayerPref.Instance.SoundOption > 0;
		AudioListener.pause = !areSoundsAllowed;
	}
	
	#region Player Connected  
	
	/// <summary>
	/// Marks the player connected, shows a pending leaderboard request once, pushes the local high
	/// score, requests the player's global score and reports every achievement already earned.
	/// </summary>
	private void OnPlayerConnected ()
	{
		SingletonPlayerPref.Instance.PlayerConnected = 1;
		
		if (SingletonPlayerPref.Instance.ShouldShowLeaderboard)
		{
			SingletonPlayerPref.Instance.ShouldShowLeaderboard = false;
			SA_Singleton<GooglePlayManager>.instance.showLeaderBoard(LeaderboardName);
		}
		
		if (SingletonPlayerPref.Instance.HighScore > 0)
			SA_Singleton<GooglePlayManager>.instance.submitScore(LeaderboardName, SingletonPlayerPref.Instance.HighScore);
		
		// The reply arrives as "score_request_received" and is handled by OnScoreReceived.
		SA_Singleton<GooglePlayManager>.instance.loadPlayerCenteredScores(LeaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		
		for (int i = 0; i < AchievementPoints.Length; i++)
		{
			if (SingletonPlayerPref.Instance.HighScore >= AchievementPoints[i])
				SA_Singleton<GooglePlayManager>.instance.reportAchievement(Achievements[i]);
		}
	}
	
	/// <summary>
	/// Reconciles the local and remote high scores. With local 800 and remote 1200, the local value
	/// becomes 1200 and OnScoreLoaded is posted; 1200 &gt; 1200 is false, so nothing is submitted.
	/// With local 1500 and remote 900, 1500 is submitted.
	/// </summary>
	private void OnScoreReceived (CEvent e)
	{
		GooglePlayResult result = e.data as GooglePlayResult;
		if (result.isSuccess)
		{
			GPLeaderBoard leaderBoard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LeaderboardId);
			if (leaderBoard != null)
			{
				GPScore score = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if (score != null)
				{
					if (score.score > SingletonPlayerPref.Instance.HighScore)
					{
						SingletonPlayerPref.Instance.HighScore = score.score;
						if (scoreMessage == null)
							scoreMessage = new Notification(NotificationType.OnScoreLoaded);
						NotificationCenter.defaultCenter.postNotification(scoreMessage);
					}
						
					if (SingletonPlayerPref.Instance.HighScore > 0 && SingletonPlayerPref.Instance.HighScore > score.score)
						SA_Singleton<GooglePlayManager>.instance.submitScore(LeaderboardName, SingletonPlayerPref.Instance.HighScore);
				}
			}
		}
	}
	
	/// <summary>
	/// Resetting attempts gives the next launches three fresh connection tries.
	/// </summary>
	private void OnPlayerDisconnected ()
	{
		SingletonPlayerPref.Instance.PlayerConnected = 0;
		SingletonPlayerPref.Instance.PlayerConnectionAttempts = 0;
	}
	
	#endregion
	
	#region Nextpeer Tournament Events
	
	/// <summary>
	/// On a tournament start, the first one sends the player to the HowToPlay tutorial and later
	/// ones go to GamePlay with ShouldFadeIn set. When a SceneFade object exists, the Panel's
	/// buttons are disabled and a fade-out starts instead of loading directly.
	/// </summary>
	private void willTournamentStartWithDetails (NPTournamentStartDataContainer tournamentData)
	{
		SceneFade sceneFade = null;
		GameObject fader = GameObject.Find("SceneFade");
		if (fader != null)
			sceneFade = fader.GetComponent<SceneFade>();

		GameObject panel = GameObject.Find("Panel");
		
		if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
		{
			SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
			SingletonPlayerPref.Instance.NextSceneToLoad = "HowToPlay";
			
			if (sceneFade != null)
			{
				DisableAllButtons(panel);
				sceneFade.FadeOut();
			}
			else
			{
				Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
			}
		}
		else
		{
			SingletonPlayerPref.Instance.ShouldFadeIn = true;
			SingletonPlayerPref.Instance.NextSceneToLoad = "GamePlay";

			if (sceneFade != null)
			{
				DisableAllButtons(panel);
				sceneFade.FadeOut();
			}
			else
			{
				Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
			}
		}
	}
	
	/// <summary>
	/// An interstitial is shown at the "score-menu" location when a tournament ends.
	/// </summary>
	private void DidTournamentEnd ()
	{
		HZInterstitialAd.show("score-menu");
	}
	#endregion
	
	#region Heyzap Events
	/// <summary>
	/// "show" freezes game time and "hide" restores it. Audio is toggled only when sound is
	/// enabled, so an ad never unpauses audio the player turned off.
	/// </summary>
	private void InterstitialAdDisplayListener (string state, string tag)
	{
		if (state.Equals("show"))
		{
		    Time.timeScale = 0;	
		}
		else if (state.Equals("hide"))
		{
			Time.timeScale = 1;
		}
		else if (state.Equals("audio_starting"))
		{
			if (SingletonPlayerPref.Instance.SoundOption > 0)
				AudioListener.pause = true;
		}
		else if (state.Equals("audio_finished"))
		{
			if (SingletonPlayerPref.Instance.SoundOption > 0)
				AudioListener.pause = false;
		}
	}
	
	/// <summary>
	/// Works like the interstitial listener and also tracks VideoRewardShown. It posts OnVideoShown
	/// with varBool false on failure and true when the video completes.
	/// </summary>
	private void IncentivizedAdDisplayListener (string state, string tag)
	{
		if (state.Equals("show"))
		{
            Time.timeScale = 0;	
			SingletonPlayerPref.Instance.VideoRewardShown = true;
		}
		else if (state.Equals("hide"))
		{
			Time.timeScale = 1;
			SingletonPlayerPref.Instance.VideoRewardShown = false;
		}
		else if (state.Equals("failed"))
		{
			videoMessage.varBool = false;
			NotificationCenter.defaultCenter.postNotification(videoMessage);
		}
		else if (state.Equals("audio_starting"))
		{
			if (SingletonPlayerPref.Instance.SoundOption > 0)
				AudioListener.pause = true;
		}
		else if (state.Equals("audio_finished"))
		{
			if (SingletonPlayerPref.Instance.SoundOption > 0)
				AudioListener.pause  = false;
		}
		else if(state.Equals("incentivized_result_complete"))
		{ 
			// The user successfully watched the ad
			// Reward the user here!
			videoMessage.varBool = true;
			NotificationCenter.defaultCenter.postNotification(videoMessage);
		}
	}
	#endregion
}
