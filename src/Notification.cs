/*
 * Defines notification payloads. The base class carries a NotificationType and an optional untyped
 * userInfo, and its subclasses each add a single bool or float value.
 */
using UnityEngine;
using System;

//base Notification.....
public class Notification
{
	public NotificationType type;
	//user info object (optional)
	public object userInfo;

	/// <summary>
	/// Leaves userInfo null; the subclasses call this constructor and keep their value in their own
	/// field.
	/// </summary>
	public Notification(NotificationType type)
	{
		this.type = type;
	}

	public Notification(NotificationType type, object userInfo)
	{
		this.type = type;
		this.userInfo = userInfo;
	}
	
	// Accessors
	public NotificationType Type { get { return type; } set { type = value; } }
}

// BoolNotification.....
public class BoolNotification : Notification
{
	public bool varBool;
	
	public BoolNotification( NotificationType type, bool varBool ) : base( type )
	{
		this.varBool = varBool;
	}
}

// FloatNotification.....
public class FloatNotification : Notification
{
	public float varFloat;

	public FloatNotification( NotificationType type, float varFloat) : base( type )
	{
		this.varFloat = varFloat;
	}
}
