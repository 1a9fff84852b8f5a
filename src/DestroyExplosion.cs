/*
 * Removes this object once its particle system's duration has elapsed.
 */
using UnityEngine;

public class DestroyExplosion : MonoBehaviour
{
	
	void Start () 
	{
		Destroy(gameObject, particleSystem.duration);
	}

}
