using UnityEngine;

/// <summary>
/// Fades its object's colour. FadeOut goes from clear to opaque over FadeTime, then posts
/// OnFadeOutDone once; a scene whose ShouldFadeIn is set starts opaque and fades to clear.
/// </summary>
public class SceneFade : MonoBehaviour
{
	public float FadeTime = 1f;
	
	private float alpha;
	// 1 while fading out, -1 while fading in, 0 when still.
	private float direction;
	private Notification fadeOutDone;
	
	void Start ()
	{
		if (SingletonPlayerPref.Instance.ShouldFadeIn)
		{
			alpha = 1f;
			direction = -1f;
		}
		renderer.material.color = new Color(0f, 0f, 0f, alpha);
	}
	
	public void FadeOut ()
	{
		direction = 1f;
	}
	
	void Update ()
	{
		if (direction == 0f)
			return;
		
		alpha = Mathf.Clamp01(alpha + direction * Time.deltaTime / FadeTime);
		renderer.material.color = new Color(0f, 0f, 0f, alpha);
		if (direction > 0f && alpha == 1f)
		{
			// Stilled before posting, since the listener loads the next level.
			direction = 0f;
			if (fadeOutDone == null)
				fadeOutDone = new Notification(NotificationType.OnFadeOutDone);
			NotificationCenter.defaultCenter.postNotification(fadeOutDone);
		}
		else if (direction < 0f && alpha == 0f)
		{
			direction = 0f;
		}
	}
}
