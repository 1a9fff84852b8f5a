/*
 * Drives the enemy pool and enemy scripts of the GamePlay level through the engine step and posted
 * notifications, then checks what lands under GameLogic. Placed lists the enemies in use there, so
 * each test posts spawns, advances time with Engine.Step and reads that list or one enemy's speed,
 * body and transform. The times and speeds point to a base speed of 10: 15 after a speed-up of 5,
 * and 5 units of z in half a second.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	private static Notification Spawn { get { return new Notification(NotificationType.OnSpawnEnemy); } }

	private static EnemyBehaviour[] Placed ()
	{
		return GameObject.Find("GameLogic").GetComponentsInChildren<EnemyBehaviour>();
	}

	[Fact]
	public void ExplosionIsGoneOnceItsDurationHasPassed ()
	{
		// Load already stepped 0.1s, so the explosion still exists at 0.9s and is gone by 1.2s.
		Load("GamePlay");
		Engine.Step(0.8f);
		Assert.NotNull(GameObject.Find("Explosion"));
		Engine.Step(0.3f);
		Assert.Null(GameObject.Find("Explosion"));
	}

	[Fact]
	public void PoolPlacesFreeEnemiesAndDropsASpawnWhenFull ()
	{
		Load("GamePlay");
		EnemyAirplanePool pool = GameObject.Find("GameLogic").GetComponent<EnemyAirplanePool>();
		Assert.Empty(Placed());
		// The <= runs PoolSize + 1 times, one spawn more than the pool can hold.
		for (int i = 0; i <= pool.PoolSize; i++)
			Post(Spawn);
		Assert.Equal(pool.PoolSize, Placed().Length);
		foreach (EnemyBehaviour enemy in Placed())
		{
			Assert.Contains(enemy.renderer.material.mainTexture, pool.EnemiesTextures);
			// It passes if any lane in PositionForEnemy has the same x as the enemy.
			Assert.Contains(pool.PositionForEnemy, lane => lane.position.x == enemy.transform.position.x);
		}
	}

	[Fact]
	public void TwoEnemiesTakeDifferentLanesAndOneFreeGivesOne ()
	{
		Load("GamePlay");
		// Thirty rounds let different lane picks show up, and each round sends both enemies back
		// so the next round starts with an empty pool.
		for (int round = 0; round < 30; round++)
		{
			Post(new Notification(NotificationType.OnSpawnMultipleEnemies));
			EnemyBehaviour[] placed = Placed();
			Assert.Equal(2, placed.Length);
			Assert.NotEqual(placed[0].transform.position.x, placed[1].transform.position.x);
			foreach (EnemyBehaviour enemy in placed)
				enemy.gameObject.SendMessage("OnBecameInvisible");
		}
		// With four enemies placed, the multiple spawn finds a single free one and places only it,
		// giving five.
		for (int i = 0; i < 4; i++)
			Post(Spawn);
		Post(new Notification(NotificationType.OnSpawnMultipleEnemies));
		Assert.Equal(5, Placed().Length);
	}

	[Fact]
	public void AReusedEnemyGetsTheRaisedSpeedTheTouchAndAStillBody ()
	{
		Load("GamePlay");
		Post(Spawn);
		EnemyBehaviour enemy = Placed()[0];
		// Destroyed makes the enemy fall: gravity on and an upward velocity of 20.
		enemy.Destroyed();
		Assert.True(enemy.rigidbody.useGravity);
		Assert.Equal(20f, enemy.rigidbody.velocity.y);
		enemy.gameObject.SendMessage("OnBecameInvisible");
		// Both notifications arrive while the enemy is out of use, yet it must pick them up when
		// reused: 10 + 5 = 15.
		Post(new FloatNotification(NotificationType.OnSpeedUp, 5f));
		Post(new BoolNotification(NotificationType.OnTouchedScreen, true));
		Post(Spawn);
		// Same proves the pool reuses the object rather than making a new one.
		Assert.Same(enemy, Placed()[0]);
		Assert.Equal(15f, enemy.Speed);
		Assert.True(enemy.TouchedScreen);
		Assert.True(enemy.rigidbody.isKinematic);
		Assert.False(enemy.rigidbody.useGravity);
		Assert.Equal(0f, enemy.rigidbody.velocity.y);
	}

	[Fact]
	public void EnemyFliesAlongMinusZAtItsSpeedWithTheWobble ()
	{
		Load("GamePlay");
		Post(Spawn);
		// The first step lets the new enemy start before its z is sampled.
		Engine.Step(0.1f);
		EnemyBehaviour enemy = Placed()[0];
		float z = enemy.transform.position.z;
		Engine.Step(0.5f);
		Assert.Equal(z - 5f, enemy.transform.position.z, 3);
		Assert.Equal(Mathf.Sin(Time.time * 3f) * enemy.Oscillation, enemy.transform.rotation.z, 5);
	}

	[Fact]
	public void SpeedUpEasesOverOneSecondUntouchedAndAddsAtOnceTouched ()
	{
		Load("GamePlay");
		Post(Spawn);
		Engine.Step(0.1f);
		EnemyBehaviour enemy = Placed()[0];
		Post(new FloatNotification(NotificationType.OnSpeedUp, 5f));
		Engine.Step(0.5f);
		// Untouched, the speed-up eases in over a second: after half of it, 10 + 5 × 0.5 = 12.5.
		Assert.Equal(12.5f, enemy.EditableSpeed, 3);
		Engine.Step(0.5f);
		Assert.Equal(15f, enemy.Speed);
		Post(new BoolNotification(NotificationType.OnTouchedScreen, true));
		// Once touched, the same speed-up applies at once: 15 + 5 = 20 after one step.
		Post(new FloatNotification(NotificationType.OnSpeedUp, 5f));
		Engine.Step(0.1f);
		Assert.Equal(20f, enemy.Speed);
	}

	[Fact]
	public void TouchedEnemySpeedsTowardTheLimiterWhichRisesOnceReached ()
	{
		Load("GamePlay");
		Post(Spawn);
		Post(new BoolNotification(NotificationType.OnTouchedScreen, true));
		Engine.Step(0.1f);
		EnemyBehaviour enemy = Placed()[0];
		float speed = enemy.FinalSpeed;
		Engine.Step(0.2f);
		// In 0.2s the touched enemy gains at least 1 but never passes the limiter.
		Assert.InRange(enemy.FinalSpeed, speed + 1f, enemy.MaxSpeedLimiter);
		Post(new FloatNotification(NotificationType.OnSpeedUp, 15f));
		Engine.Step(0.1f);
		Engine.Step(0.1f);
		Assert.Equal(40f, enemy.MaxSpeedLimiter);
	}
}
