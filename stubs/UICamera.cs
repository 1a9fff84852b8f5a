// Stand-in for the UI kit's UICamera: its touch routing only. A tap on an object (null for empty
// space) sets currentTouch.current and sends OnClick to it, and to genericEventHandler when that is
// set and another object. An object whose collider is disabled takes no taps.
using UnityEngine;

public class UICamera
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	public static GameObject genericEventHandler;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public static void Tap (GameObject target)
	{
		BoxCollider collider = target == null ? null : target.GetComponent<BoxCollider>();
		if (collider != null && !collider.enabled)
			return;
		currentTouch.current = target;
		if (target != null)
			target.SendMessage("OnClick");
		if (genericEventHandler != null && genericEventHandler != target)
			genericEventHandler.SendMessage("OnClick");
	}
}
