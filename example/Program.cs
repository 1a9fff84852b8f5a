// The start: plays the engine's part for the game's scripts on the stand-ins in stubs/, as an
// Android phone, and prints what happens, one line a step.
using System;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Step adds this times Time.timeScale to Time.time: 600 steps are ten seconds at scale 1.
	/// </summary>
	const float Frame = 1f / 60f;

	public static void Main ()
	{
		Application.platform = RuntimePlatform.Android;
		// Set before any LoadLevel, which destroys unkept objects and then calls this to build the
		// level.
		Application.sceneBuilder = Scenes.Build;
		// The first PlayerPrefs use reads PlayerPrefs.txt from the working folder, so this shows
		// what an earlier run saved; with no file both read 0.
		SingletonPlayerPref prefs = SingletonPlayerPref.Instance;
		Console.WriteLine("Saved before: tutorial shown " + prefs.TutorialShowedToPlayer + ", connection tries " + prefs.PlayerConnectionAttempts);

		// AddComponent runs only OnEnable; Start waits for the next Engine.Step, so results are
		// read after it.
		new GameObject("AppEventHandler").AddComponent<AppEventHandler>();
		Engine.Step(Frame);
		Console.WriteLine("Google Play connected: " + AppEventHandler.IsPlayerGameCenterAuthenticated() + ", connection tries " + prefs.PlayerConnectionAttempts);
		Console.WriteLine("Interstitial \"" + HZInterstitialAd.shownTag + "\" shown, time scale " + Time.timeScale);
		HZInterstitialAd.displayListener("hide", HZInterstitialAd.shownTag);
		Console.WriteLine("Interstitial closed, time scale " + Time.timeScale);
		Engine.Step(Frame);

		Console.WriteLine("Tap Go1");
		UICamera.Tap(GameObject.Find("Go1"));
		// Stops once a load changes loadedLevelName, at most 600 steps.
		for (int frame = 0; frame < 600 && Application.loadedLevelName == "MainMenu"; frame++)
			Engine.Step(Frame);
		// Objects built by a load mid-step miss that step's snapshot of GameObject.all, so they
		// Start only on this extra step.
		Engine.Step(Frame);
		// Skipped when saved prefs already mark the tutorial as shown.
		if (Application.loadedLevelName == "HowToPlay")
		{
			Console.WriteLine("Tap anywhere");
			// A null target sends OnClick only to genericEventHandler, if set.
			UICamera.Tap(null);
			Engine.Step(Frame);
		}

		Engine.Step(Frame);
		float explosionStart = Time.time;
		Console.WriteLine("The game posts OnSpawnMultipleEnemies");
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnSpawnMultipleEnemies));
		Engine.Step(Frame);
		Console.WriteLine("The game posts OnSpeedUp 5 and OnTouchedScreen true");
		NotificationCenter.defaultCenter.postNotification(new FloatNotification(NotificationType.OnSpeedUp, 5f));
		NotificationCenter.defaultCenter.postNotification(new BoolNotification(NotificationType.OnTouchedScreen, true));
		// Active objects only, so the inactive Enemy prefab, a separate root, is never listed; the
		// loop ends when none remain or after 1200 steps.
		EnemyBehaviour[] enemies = GameObject.Find("GameLogic").GetComponentsInChildren<EnemyBehaviour>();
		bool explosionGone = false;
		for (int frame = 1; enemies.Length > 0 && frame <= 1200; frame++)
		{
			Engine.Step(Frame);
			if (!explosionGone && GameObject.Find("Explosion") == null)
			{
				explosionGone = true;
				Console.WriteLine("Explosion gone " + (Time.time - explosionStart).ToString("F2") + " s after it began");
			}
			foreach (EnemyBehaviour enemy in enemies)
			{
				// Lanes sit at x -3, 0 and 3, so an enemy at x 3 prints (3 + 3) / 3 = 2.
				string lane = "Enemy in lane " + (enemy.transform.position.x + 3f) / 3f;
				if (frame % 15 == 0)
					Console.WriteLine(lane + " at " + enemy.transform.position + ", speed " + enemy.FinalSpeed.ToString("F1"));
				// As the renderer would, an enemy past the view is told it became invisible.
				if (enemy.transform.position.z < -10f)
				{
					enemy.gameObject.SendMessage("OnBecameInvisible");
					Console.WriteLine(lane + " left the view, back in the pool");
				}
			}
			enemies = GameObject.Find("GameLogic").GetComponentsInChildren<EnemyBehaviour>();
		}

		Console.WriteLine("Back button released");
		// GetKeyUp reports the key during the next Step only, which clears it at its end.
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(Frame);
		Console.WriteLine("Quit dialog: pressing button 1");
		// Quit sends OnApplicationQuit to every object, then sets hasQuit.
		AndroidDialog.last.press(1);
		if (Application.hasQuit)
			Console.WriteLine("The app quit, prefs saved to " + PlayerPrefs.path);
	}
}

// Scenes are not written: this makes each level's objects as its scene would hold them. Textures
// and sounds are blank placeholders.
public static class Scenes
{
	public static void Build (string level)
	{
		Console.WriteLine("Level loaded: " + level);
		if (level == "MainMenu")
		{
			GameObject panel = new GameObject("Panel");
			foreach (string button in new[] { "Back", "Go1", "Lock1", "Lock2", "Lock3", "FreeGame" })
			{
				GameObject go = new GameObject(button);
				go.transform.parent = panel.transform;
				go.AddComponent<BoxCollider>();
				go.AddComponent<PickPlayer>().Panel = panel;
			}
			// SceneFade writes renderer.material.color, so the object needs a Renderer.
			new GameObject("SceneFade").AddComponent<Renderer>().gameObject.AddComponent<SceneFade>();
		}
		else if (level == "HowToPlay")
		{
			GameObject howToPlay = new GameObject("HowToPlay");
			howToPlay.AddComponent<HowToPlayEventHandler>().ClickAudio = howToPlay.AddComponent<AudioSource>();
		}
		else if (level == "GamePlay")
		{
			EnemyAirplanePool pool = new GameObject("GameLogic").AddComponent<EnemyAirplanePool>();
			pool.EnemyPrefab = new GameObject("Enemy");
			pool.EnemyPrefab.AddComponent<Rigidbody>();
			pool.EnemyPrefab.AddComponent<Renderer>();
			pool.EnemyPrefab.AddComponent<EnemyBehaviour>();
			// Inactive, so frame steps and Find skip it; Instantiate copies activeSelf.
			pool.EnemyPrefab.SetActive(false);
			for (int lane = 0; lane < 3; lane++)
			{
				pool.PositionForEnemy[lane] = new GameObject("Lane" + lane).transform;
				// Lane 0, 1, 2 lands at x -3, 0, 3.
				pool.PositionForEnemy[lane].position = new Vector3(lane * 3f - 3f, 0f, 30f);
			}
			for (int i = 0; i < pool.EnemiesTextures.Length; i++)
				pool.EnemiesTextures[i] = new Texture2D();
			new GameObject("SceneFade").AddComponent<Renderer>().gameObject.AddComponent<SceneFade>();
			GameObject explosion = new GameObject("Explosion");
			// One second, against the ParticleSystem default of 5.
			explosion.AddComponent<ParticleSystem>().duration = 1f;
			explosion.AddComponent<DestroyExplosion>();
		}
	}
}
