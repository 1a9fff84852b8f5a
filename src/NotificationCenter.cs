using System.Collections.Generic;

public delegate void OnNotificationDelegate(Notification note);

/// <summary>
/// Hands each note to the listeners of its type. One default center is shared by the whole game.
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter instance;
	
	private List<OnNotificationDelegate>[] listeners = new List<OnNotificationDelegate>[(int)NotificationType.TotalNotifications];
	
	public static NotificationCenter defaultCenter
	{
		get
		{
			if (instance == null)
				instance = new NotificationCenter();
			return instance;
		}
	}
	
	public NotificationCenter ()
	{
		for (int i = 0; i < listeners.Length; i++)
			listeners[i] = new List<OnNotificationDelegate>();
	}
	
	public void addListener (OnNotificationDelegate newListenerDelegate, NotificationType type)
	{
		listeners[(int)type].Add(newListenerDelegate);
	}
	
	/// <summary>
	/// Delegates are equal when their target and method are, so a new delegate removes the one added.
	/// </summary>
	public void removeListener (OnNotificationDelegate listenerDelegate, NotificationType type)
	{
		listeners[(int)type].Remove(listenerDelegate);
	}
	
	public void postNotification (Notification note)
	{
		// Walks a copy, so listeners may be added or removed while the note is posted; one removed
		// meanwhile is not called.
		List<OnNotificationDelegate> current = listeners[(int)note.type];
		foreach (OnNotificationDelegate listener in current.ToArray())
		{
			if (current.Contains(listener))
				listener(note);
		}
	}
}
