/*
 * Handles clicks on the plane-select buttons. The pressed button's name picks a plane index and a
 * next scene in the shared preferences singleton, then starts a fade-out or, on mobile in
 * multiplayer, opens the Nextpeer dashboard. Only the Go1 object subscribes to the fade-out-done
 * notification, and its handler loads the stored scene, so Back and Lock presses also finish
 * loading through it.
 */
using UnityEngine;

public class PickPlayer : MonoBehaviour {
	/// <summary>
	/// Passed to AppEventHandler.DisableAllButtons just before each fade-out.
	/// </summary>
	public GameObject Panel;

	private SceneFade sceneFade;
	
	void Start ()
	{
		// Only these buttons start a fade, so only they look up SceneFade; on the other buttons
		// sceneFade stays null.
		if (gameObject.name == "Back" || gameObject.name == "Go1" 
		    || gameObject.name == "Lock1" || gameObject.name == "Lock2"
		    || gameObject.name == "Lock3")
		{
			sceneFade = GameObject.Find ("SceneFade").GetComponent<SceneFade>();
			if (gameObject.name == "Go1")
			{
				NotificationCenter.defaultCenter.addListener( new OnNotificationDelegate( OnLoadNextScene ), NotificationType.OnFadeOutDone );
			}
		}
	}
	
	/// <summary>
	/// Matches the Go1-only subscription in Start, so the handler is removed from the notification
	/// center when the object is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (gameObject.name == "Go1")
		{
			NotificationCenter.defaultCenter.removeListener( new OnNotificationDelegate( OnLoadNextScene ), NotificationType.OnFadeOutDone );
		}
	}
	
	void OnClick()
	{
		// Branches on the name of the object under the current touch, not on this object's own
		// name.
		string currentPressedBtn = UICamera.currentTouch.current.name;
		
		if (currentPressedBtn == "Back")
		{
			SingletonPlayerPref.Instance.NextSceneToLoad = "MainMenu";
			AppEventHandler.DisableAllButtons(Panel);
			sceneFade.FadeOut();
		}
		else if (currentPressedBtn == "Restore")
		{
			
		}
		else if (currentPressedBtn == "FreeGame")
		{
			HZInterstitialAd.show("free-game");
		}
		else if (currentPressedBtn == "Go1")
		{
			SingletonPlayerPref.Instance.PlayerAirplane = 0;
			
			// A first run goes to HowToPlay before GamePlay. The flag is set only in the fade
			// branch below, so a multiplayer launch on mobile leaves it false.
			if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
			{
				SingletonPlayerPref.Instance.NextSceneToLoad = "HowToPlay";
			}
			else
			{
				SingletonPlayerPref.Instance.NextSceneToLoad = "GamePlay";
			}
		
			// On iPhone or Android with multiplayer on, the Nextpeer dashboard opens instead, and
			// no fade or scene load starts here.
			if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			    && SingletonPlayerPref.Instance.Multiplayer == true)
			{
				Nextpeer.LaunchDashboard();
			}
			else
			{
				if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
				{
					SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
				}
				AppEventHandler.DisableAllButtons(Panel);
				sceneFade.FadeOut();
			}
		}
		else if (currentPressedBtn == "Lock1")
		{
			// The plane can be chosen only when its purchase count is above zero; otherwise the
			// click does nothing. Lock2 and Lock3 repeat this with the third and fourth counts and
			// indices 2 and 3.
			if(SingletonPlayerPref.Instance.SecondPlanePurchased > 0)
			{
				SingletonPlayerPref.Instance.PlayerAirplane = 1;
				
				if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
				{
					SingletonPlayerPref.Instance.NextSceneToLoad = "HowToPlay";
				}
				else
				{
					SingletonPlayerPref.Instance.NextSceneToLoad = "GamePlay";
				}
				
				if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
				    && SingletonPlayerPref.Instance.Multiplayer == true)
				{
					Nextpeer.LaunchDashboard();
				}
				else
				{
					if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
					{
						SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
					}
					AppEventHandler.DisableAllButtons(Panel);
					sceneFade.FadeOut();
				}
			}
		}
		else if (currentPressedBtn == "Lock2")
		{
			if(SingletonPlayerPref.Instance.ThirdPlanePurchased > 0)
			{
				SingletonPlayerPref.Instance.PlayerAirplane = 2;
				
				if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
				{
					SingletonPlayerPref.Instance.NextSceneToLoad = "HowToPlay";
				}
				else
				{
					SingletonPlayerPref.Instance.NextSceneToLoad = "GamePlay";
				}
			
				if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
				    && SingletonPlayerPref.Instance.Multiplayer == true)
				{
					Nextpeer.LaunchDashboard();
				}
				else
				{
					if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
					{
						SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
					}
					AppEventHandler.DisableAllButtons(Panel);
					sceneFade.FadeOut();
				}
			}
		}
		else if (currentPressedBtn == "Lock3")
		{		
			if(SingletonPlayerPref.Instance.FourthPlanePurchased > 0)
			{
				SingletonPlayerPref.Instance.PlayerAirplane = 3;
				
				if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
				{
					SingletonPlayerPref.Instance.NextSceneToLoad = "HowToPlay";
				}
				else
				{
					SingletonPlayerPref.Instance.NextSceneToLoad = "GamePlay";
				}
			
				if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
				    && SingletonPlayerPref.Instance.Multiplayer == true)
				{
					Nextpeer.LaunchDashboard();
				}
				else
				{
					if (SingletonPlayerPref.Instance.TutorialShowedToPlayer == false)
					{
						SingletonPlayerPref.Instance.TutorialShowedToPlayer = true;
					}
					AppEventHandler.DisableAllButtons(Panel);
					sceneFade.FadeOut();
				}
			}
		}
		else if (currentPressedBtn == "UnlockAll")
		{
		}
	}
	
	//function to load next scene....
	void OnLoadNextScene(Notification note)
	{
		// Runs on OnFadeOutDone. ShouldFadeIn is set only for GamePlay; for example, a Back press
		// that stored MainMenu loads that scene without setting the flag.
		if (SingletonPlayerPref.Instance.NextSceneToLoad == "GamePlay")
		{
			SingletonPlayerPref.Instance.ShouldFadeIn = true;
		}
		Application.LoadLevel(SingletonPlayerPref.Instance.NextSceneToLoad);
	}
}
