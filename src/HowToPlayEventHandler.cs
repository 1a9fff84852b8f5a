/*
 * Makes any UI click play a sound, turn off fade-in and load the GamePlay scene.
 */
using UnityEngine;

public class HowToPlayEventHandler : MonoBehaviour 
{
	public AudioSource ClickAudio;

	void Start () 
	{
		UICamera.genericEventHandler = this.gameObject;
	}

	void OnClick()
	{
		ClickAudio.Play();
		SingletonPlayerPref.Instance.ShouldFadeIn = false;
		UICamera.genericEventHandler = null;
		Application.LoadLevel("GamePlay");
	}
}
