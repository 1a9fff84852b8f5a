/*
 * Keeps a fixed pool of enemy objects, created inactive under the GameLogic object at start, and
 * reuses them instead of instantiating new ones. Spawn notifications take the first one or two
 * inactive enemies and place them at the configured spawn points with a random texture. Speed-up
 * and touch notifications only update stored values, which are copied into each enemy's
 * EnemyBehaviour when it is next placed. An inactive enemy counts as free, so enemies return to
 * the pool by being deactivated.
 */
using UnityEngine;

public class EnemyAirplanePool : MonoBehaviour 
{
	public int PoolSize = 5;
	public GameObject EnemyPrefab;
	public Transform[] PositionForEnemy = new Transform[3];
	public float EnemiesActualSpeed = 10f;
	public Texture2D[] EnemiesTextures = new Texture2D[5];    
	GameObject[] Enemies;
	bool ActualTouchScreen;
	
	void Start () 
	{
		// The pool size is fixed here, so changing PoolSize afterwards does not resize the array.
		Enemies = new GameObject[PoolSize];
		Transform GameLogicTransform = GameObject.Find("GameLogic").transform;
		
		for (int i = 0; i < PoolSize; i++)
		{
			Enemies[i] = Instantiate(
				EnemyPrefab,
				Vector3.zero,
				Quaternion.identity) 
					as GameObject;
			Enemies[i].transform.parent = GameLogicTransform;
			Enemies[i].SetActive(false);
		}

		NotificationCenter.defaultCenter.addListener
			(new OnNotificationDelegate(OnPlaceEnemy), NotificationType.OnSpawnEnemy);     
		NotificationCenter.defaultCenter.addListener
			(new OnNotificationDelegate(OnSpeedUp), NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.addListener
			(new OnNotificationDelegate(OnTouchedScreen), NotificationType.OnTouchedScreen);
		NotificationCenter.defaultCenter.addListener
			(new OnNotificationDelegate(OnPlaceMultipleEnemies), NotificationType.OnSpawnMultipleEnemies);
	}

	void OnDestroy() 
	{
		NotificationCenter.defaultCenter.removeListener
			(new OnNotificationDelegate(OnPlaceEnemy), NotificationType.OnSpawnEnemy);     
		NotificationCenter.defaultCenter.removeListener
			(new OnNotificationDelegate(OnSpeedUp), NotificationType.OnSpeedUp);
		NotificationCenter.defaultCenter.removeListener
			(new OnNotificationDelegate(OnTouchedScreen), NotificationType.OnTouchedScreen);  
		NotificationCenter.defaultCenter.removeListener
			(new OnNotificationDelegate(OnPlaceMultipleEnemies), NotificationType.OnSpawnMultipleEnemies);
	}
	
	void OnPlaceEnemy(Notification note)
	{
		// Stays -1 when every enemy is active, and then the spawn request is dropped.
		int firstAvailableEnemy = -1;
		for(int i = 0; i < Enemies.Length; i++)
		{
			if(!Enemies[i].activeInHierarchy)
			{
				firstAvailableEnemy = i;
				break;
			}
		}
		
		if(firstAvailableEnemy >=0)
		{
			// Random.Range with ints excludes the upper bound, so this picks texture 0 to 4 and
			// position 0 to 2, matching the arrays' default sizes.
			ConfigureEnemy(firstAvailableEnemy, Random.Range(0, 5), Random.Range(0, 3));
		}
	}

	void OnPlaceMultipleEnemies(Notification note)
	{
		int firstAvailableEnemy = -1;
		int secondAvailableEnemy = -1;
		for(int i = 0; i < Enemies.Length; i++)
		{
			if(!Enemies[i].activeInHierarchy)
			{
				if(firstAvailableEnemy < 0)
				{
					firstAvailableEnemy = i;
				}
				else
				{
					secondAvailableEnemy = i;
					break;
				}
			}
		}
		
		int actualPosition = Random.Range(0, 3);
		if(firstAvailableEnemy >=0)
		{
			ConfigureEnemy(firstAvailableEnemy, Random.Range(0, 5), actualPosition);
		}
		if(secondAvailableEnemy >=0)
		{
			// Moves the second enemy off the first one's spawn point: position 2 becomes 0 or 1,
			// while 0 becomes 1 and 1 becomes 2.
			if(actualPosition > 1)
			{
				actualPosition = Random.Range(0,2);
			}
			else if(actualPosition <= 1)
			{
				actualPosition += 1;
			}
			ConfigureEnemy(secondAvailableEnemy, Random.Range(0, 5), actualPosition);
		}
	}

	void OnSpeedUp(Notification note)
	{
		FloatNotification fn = note as FloatNotification;
		// Only later placements pick up the new speed, since already active enemies keep the value
		// they were given.
		EnemiesActualSpeed += fn.varFloat;
	}
	
	void OnTouchedScreen(Notification note)
	{
		BoolNotification bn = note as BoolNotification;
		ActualTouchScreen = bn.varBool;
	}
	
	void ConfigureEnemy(int enemyIndex, int enemyTexture, int enemyPosition)
	{            
		Enemies[enemyIndex].SetActive(true);
		Enemies[enemyIndex].renderer.material.mainTexture = EnemiesTextures[enemyTexture];
		Enemies[enemyIndex].transform.position = PositionForEnemy[enemyPosition].position;        
		Enemies[enemyIndex].transform.rotation = Quaternion.identity;
		// Velocities are cleared before the body turns kinematic, so a reused enemy does not keep
		// motion from its previous use.
		if(!Enemies[enemyIndex].transform.rigidbody.isKinematic)
		{
			Enemies[enemyIndex].transform.rigidbody.angularVelocity = Vector3.zero;
			Enemies[enemyIndex].transform.rigidbody.velocity = Vector3.zero;
			Enemies[enemyIndex].transform.rigidbody.isKinematic = true;
		}
		Enemies[enemyIndex].transform.rigidbody.useGravity = false;
		EnemyBehaviour enemyBehaviour = Enemies[enemyIndex].GetComponent<EnemyBehaviour>();
		enemyBehaviour.Speed = EnemiesActualSpeed;
		enemyBehaviour.EditableSpeed = EnemiesActualSpeed;
		enemyBehaviour.TouchedScreen = ActualTouchScreen;
	}
}
