/*
 * Tests the menu, tutorial and fade screens and the notification center, each starting from
 * GameTest's reset preferences. Tests tap UI objects through UICamera, step or Run the engine past
 * the fades, and then check the loaded level, the preferences and the ad and leaderboard hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	[Fact]
	public void TapInHowToPlayPlaysTheClickAndLoadsGamePlay ()
	{
		prefs.ShouldFadeIn = true;
		Load("HowToPlay");
		AudioSource click = GameObject.Find("HowToPlay").GetComponent<AudioSource>();
		// A tap on no object reaches the screen-wide handler, which must be cleared again
		// afterwards.
		UICamera.Tap(null);
		Assert.True(click.isPlaying);
		Assert.False(prefs.ShouldFadeIn);
		Assert.Null(UICamera.genericEventHandler);
		Assert.Equal("GamePlay", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("Go1", 0, false, "HowToPlay")]
	[InlineData("Lock3", 3, true, "GamePlay")]
	public void PickedAirplaneFadesIntoTheTutorialFirstAndTheGameAfter (string button, int airplane, bool tutorialShown, string level)
	{
		prefs.TutorialShowedToPlayer = tutorialShown;
		prefs.FourthPlanePurchased = 1;
		Load("MainMenu");
		UICamera.Tap(GameObject.Find(button));
		Assert.Equal(airplane, prefs.PlayerAirplane);
		Assert.True(prefs.TutorialShowedToPlayer);
		// Run(1.1) steps past the one-second fade before the new level is checked.
		Run(1.1f);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(level == "GamePlay", prefs.ShouldFadeIn);
	}

	[Fact]
	public void LockedAirplaneDoesNothingAndMultiplayerOpensTheDashboard ()
	{
		prefs.SecondPlanePurchased = 0;
		prefs.PlayerAirplane = 3;
		Load("MainMenu");
		UICamera.Tap(GameObject.Find("Lock1"));
		Assert.Equal(3, prefs.PlayerAirplane);
		bool dashboard = false;
		// The static hook is reset right after the tap so it can't reach other tests.
		Nextpeer.WillTournamentStartWithDetails = details => dashboard = true;
		prefs.Multiplayer = true;
		UICamera.Tap(GameObject.Find("Go1"));
		Nextpeer.WillTournamentStartWithDetails = null;
		Assert.True(dashboard);
		Assert.False(prefs.TutorialShowedToPlayer);
		Run(1.1f);
		// After the fade the Go1 button accepts taps again.
		Assert.True(GameObject.Find("Go1").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void BackFadesToMainMenuAndFreeGameShowsItsInterstitial ()
	{
		StartApp();
		UICamera.Tap(GameObject.Find("FreeGame"));
		Assert.Equal("free-game", HZInterstitialAd.shownTag);
		HZInterstitialAd.displayListener("hide", "free-game");
		GameObject back = GameObject.Find("Back");
		UICamera.Tap(back);
		Run(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// A different Back object shows MainMenu was loaded anew.
		Assert.NotSame(back, GameObject.Find("Back"));
	}

	[Fact]
	public void SceneFadesInThenFadesOutAndPostsOnFadeOutDoneOnce ()
	{
		prefs.ShouldFadeIn = true;
		Load("GamePlay");
		GameObject fader = GameObject.Find("SceneFade");
		// The first 0.1s step already took the fade from 1 to 0.9.
		Assert.Equal(0.9f, fader.renderer.material.color.a, 3);
		Run(1f);
		Assert.Equal(0f, fader.renderer.material.color.a);
		Listen(NotificationType.OnFadeOutDone);
		fader.GetComponent<SceneFade>().FadeOut();
		Engine.Step(0.5f);
		Assert.Equal(0.5f, fader.renderer.material.color.a, 3);
		Assert.Empty(notes);
		Engine.Step(0.5f);
		// The extra step checks that OnFadeOutDone is posted only once and the alpha stops at 1.
		Engine.Step(0.5f);
		Assert.Single(notes);
		Assert.Equal(1f, fader.renderer.material.color.a);
	}

	[Fact]
	public void NotesReachTheirTypesListenersUntilAnEqualDelegateRemovesThem ()
	{
		NotificationCenter center = NotificationCenter.defaultCenter;
		Listen(NotificationType.OnIntroDone);
		Post(new Notification(NotificationType.OnBoughtItem));
		Assert.Empty(notes);
		Post(new Notification(NotificationType.OnIntroDone));
		Assert.Single(notes);
		// A fresh delegate over the same list's Add counts as equal, so it removes the listener.
		center.removeListener(new OnNotificationDelegate(notes.Add), NotificationType.OnIntroDone);
		List<Notification> later = new List<Notification>();
		// The remover is added first, so it removes later.Add during the same post, before
		// later.Add is called.
		OnNotificationDelegate remover = note => center.removeListener(later.Add, NotificationType.OnIntroDone);
		center.addListener(remover, NotificationType.OnIntroDone);
		center.addListener(later.Add, NotificationType.OnIntroDone);
		Post(new Notification(NotificationType.OnIntroDone));
		center.removeListener(remover, NotificationType.OnIntroDone);
		Assert.Single(notes);
		Assert.Empty(later);
	}
}
