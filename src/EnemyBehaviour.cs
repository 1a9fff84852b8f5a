/*
 * Moves the enemy along negative z at FinalSpeed each frame, with a sine wobble on rotation. An
 * OnSpeedUp notification raises the base speed by varFloat. Without touch the increase eases in
 * over one second; while the screen is touched it is applied at once. While touched, the speed
 * instead eases toward MaxSpeedLimiter, which is pushed above the base speed. Leaving the camera
 * view deactivates the object.
 */
using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {
	
	public float EditableSpeed = 10f;
	public float EditableTouchSpeed;
	
	public float Speed = 10f;
	public float SpeedIncrement = 5f;
	public float MaxSpeed;
	public float MaxSpeedLimiter = 25f;
	public float FinalSpeed;
	
	public float Oscillation = 0.05f;
	
	private Vector3 enemyDir;
	private float timeForSpeed;
	private float timeForMaxSpeed;
	private bool touchedScreen;
	private bool CanIncrementSpeed;
	
	private void Start ()
	{
		MaxSpeed = MaxSpeedLimiter;
		timeForSpeed = timeForMaxSpeed = 0;
		
		// FinalSpeed is rewritten at the end of every Update, so this starting direction only
		// lasts until the first frame.
		enemyDir = new Vector3(0, 0, -FinalSpeed);
		
		CanIncrementSpeed = false;
	}
	
	// Add to notification listener
	private void OnEnable ()
	{
		NotificationCenter.defaultCenter.addListener(OnTouchedScreen, NotificationType.OnTouchedScreen);
		NotificationCenter.defaultCenter.addListener(OnSpeedUp, NotificationType.OnSpeedUp);
	}
	
	// Remove from notification listener
	private void OnDisable ()
	{
		NotificationCenter.defaultCenter.removeListener(OnTouchedScreen, NotificationType.OnTouchedScreen);
		NotificationCenter.defaultCenter.removeListener(OnSpeedUp, NotificationType.OnSpeedUp);
	}
	
	private void Update ()
	{
		transform.Translate(enemyDir * Time.deltaTime);
		// The z component swings between about -Oscillation and +Oscillation at 3 radians per
		// second of game time.
		transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y,
										    Mathf.Sin(Time.time * 3f) * Oscillation, transform.rotation.w);
		
		if (touchedScreen)
		{
			// With Speed 25, limiter 25 and increment 5, the limiter becomes 30. That exceeds
			// MaxSpeed 25, so MaxSpeed becomes 30 and the touch ramp timer restarts.
			if (Speed >= MaxSpeedLimiter)
				MaxSpeedLimiter = Speed + SpeedIncrement;
			if (MaxSpeedLimiter > MaxSpeed)
			{
				MaxSpeed = MaxSpeedLimiter;
				timeForMaxSpeed = 0;
			}
			
			timeForMaxSpeed += Time.deltaTime;
			
			if (timeForMaxSpeed < 1f)
			{
				// FinalSpeed is reset to this value at the end of each frame, so each step
				// interpolates from the previous frame's speed toward MaxSpeedLimiter. After one
				// second the last value is held.
				EditableTouchSpeed = Mathf.Lerp(FinalSpeed, MaxSpeedLimiter, timeForMaxSpeed);
			}
			else
			{
				MaxSpeed = EditableTouchSpeed;
			}
		}
		else
		{
			// Releasing the touch clears the touch speed, and FinalSpeed falls back to
			// EditableSpeed below.
			timeForMaxSpeed = 0;
			EditableTouchSpeed = 0;
		}
			
		if (CanIncrementSpeed)
		{
			if (!touchedScreen)
			{
				timeForSpeed += Time.deltaTime;
				if (timeForSpeed < 1f)
				{
					EditableSpeed = Mathf.Lerp(Speed, Speed + SpeedIncrement, timeForSpeed);
				}
				else
				{
					Speed += SpeedIncrement;
					timeForSpeed = 0;
					CanIncrementSpeed = false;
				}
			}
			else
			{
				EditableSpeed = Speed + SpeedIncrement;
				Speed += SpeedIncrement;
				timeForSpeed = 0;
				CanIncrementSpeed = false;
			}
		}
			
		if (touchedScreen)
			FinalSpeed = EditableTouchSpeed;
		else
			FinalSpeed = EditableSpeed;
		
		enemyDir.z = -FinalSpeed;
	}
	
	private void OnBecameInvisible ()
	{
		// The object is deactivated rather than destroyed.
		gameObject.SetActive(false);
	}
	
	public bool TouchedScreen
	{
		get { return touchedScreen; }
		set { touchedScreen = value; }
	}
	
	/// <summary>
	/// Hands the enemy to physics: gravity is turned on and a force is applied 5 units to its
	/// right.
	/// </summary>
	public void Destroyed ()
	{
		transform.Rotate(Vector3.up, 0f, Space.Self);
		transform.rigidbody.isKinematic = false;
		transform.rigidbody.useGravity = true;
		transform.rigidbody.AddForceAtPosition(new Vector3(20, 20f, 0), transform.position + new Vector3(5, 0f, 0));
	}

	private void OnTouchedScreen (Notification note)
	{
		BoolNotification value = note as BoolNotification;
		touchedScreen = value.varBool;
	}
	
	private void OnSpeedUp (Notification note)
	{
		FloatNotification value = note as FloatNotification;
		// The received value replaces SpeedIncrement, which is then used by the next increase and
		// by the touch limiter.
		SpeedIncrement = value.varFloat;
		
		CanIncrementSpeed = true;
	}
}
