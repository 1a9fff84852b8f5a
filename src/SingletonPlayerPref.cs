using UnityEngine;

/// <summary>
/// The game's saved values and the state handed from one level to the next. Saved values live in
/// PlayerPrefs and reach its file on Save(); the public fields last only while the game runs.
/// </summary>
public class SingletonPlayerPref
{
	private static SingletonPlayerPref instance;
	
	public int Badge;
	public bool ShouldShowLeaderboard;
	public bool ShouldFadeIn;
	public bool VideoRewardShown;
	public bool Multiplayer;
	public string NextSceneToLoad = "";
	
	public static SingletonPlayerPref Instance
	{
		get
		{
			if (instance == null)
				instance = new SingletonPlayerPref();
			return instance;
		}
	}
	
	public int PlayerConnected { get { return PlayerPrefs.GetInt("PlayerConnected"); } set { PlayerPrefs.SetInt("PlayerConnected", value); } }
	public int PlayerConnectionAttempts { get { return PlayerPrefs.GetInt("PlayerConnectionAttemps"); } set { PlayerPrefs.SetInt("PlayerConnectionAttemps", value); } }
	public int SecondPlanePurchased { get { return PlayerPrefs.GetInt("SecondPlanePurchased"); } set { PlayerPrefs.SetInt("SecondPlanePurchased", value); } }
	public int ThirdPlanePurchased { get { return PlayerPrefs.GetInt("ThirdPlanePurchased"); } set { PlayerPrefs.SetInt("ThirdPlanePurchased", value); } }
	public int FourthPlanePurchased { get { return PlayerPrefs.GetInt("FourthPlanePurchased"); } set { PlayerPrefs.SetInt("FourthPlanePurchased", value); } }
	public int UnlockAllPurchased { get { return PlayerPrefs.GetInt("UnlockAllPurchased"); } set { PlayerPrefs.SetInt("UnlockAllPurchased", value); } }
	// Sound is on (1) until the player turns it off.
	public int SoundOption { get { return PlayerPrefs.GetInt("SoundOption", 1); } set { PlayerPrefs.SetInt("SoundOption", value); } }
	public int HighScore { get { return PlayerPrefs.GetInt("HighScore"); } set { PlayerPrefs.SetInt("HighScore", value); } }
	public int PlayerAirplane { get { return PlayerPrefs.GetInt("PlayerAirplane"); } set { PlayerPrefs.SetInt("PlayerAirplane", value); } }
	public bool TutorialShowedToPlayer { get { return PlayerPrefs.GetInt("TutorialShowedToPlayer") > 0; } set { PlayerPrefs.SetInt("TutorialShowedToPlayer", value ? 1 : 0); } }
	
	public void Save ()
	{
		PlayerPrefs.Save();
	}
}
