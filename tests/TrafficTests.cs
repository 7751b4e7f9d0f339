using UnityEngine;
using Xunit;

public class TrafficTests : SceneTest
{
	Level Prefab => scene.levelsDatabase.allLevels[0];

	Waypoint Fork => Prefab.carPoints[0].nextPoint[0];

	/// <summary>Leaves only one way at the first level's fork: 0 left, 1 straight to the player.</summary>
	void Branch(int way) => Fork.nextPoint = new[] { Fork.nextPoint[way] };

	/// <summary>
	/// Keeps the player out of the cars' path.
	/// </summary>
	void PlayerAway() => scene.player.transform.position = new Vector3(100, 0, 100);

	[Fact]
	public void CarDrivesItsRouteTakesABranchAndRestartsAtTheRoutesEnd()
	{
		PlayerAway();
		StandInEngine.Run(1);
		Assert.Equal(2, CarsManager.Instance.cars.Count);

		Assert.True(RunUntil(() => Car(0).transform.position.x != 0));
		// Being back at x 0 and beyond z -15 means the car restarted at its route's start.
		Assert.True(RunUntil(() => Car(0).transform.position.x == 0 && Car(0).transform.position.z < -15));
	}

	[Fact]
	public void CarStopsForABoxAheadWithBrakesAndDrivesOnAfterTheMinimalStop()
	{
		PlayerAway();
		var box = GameScene.Create<BoxCollider>("Box", null, new Vector3(0, 1, -10));
		box.gameObject.layer = GameScene.CarLayer;
		var car = Car0AfterStart();
		var lamp = car.stopSignals[0].particles;

		// The lamp is lit at the first stop after start. It must go out before the braking for the
		// box can be seen.
		Assert.True(RunUntil(() => !lamp.isPlaying));
		Assert.True(RunUntil(() => lamp.isPlaying));
		float braked = Time.time;
		box.gameObject.SetActive(false);
		StandInEngine.Run(0.5f);
		// The car stands short of the box at z -10.
		Assert.InRange(car.transform.position.z, -17f, -14f);

		Assert.True(RunUntil(() => !lamp.isPlaying));
		// The stop lasts at least the minimal duration even though the box was removed right after
		// braking.
		Assert.InRange(Time.time - braked, GameSettings.Data.gameplay.minimalStopDuration, 1.6f);
	}

	CarController Car0AfterStart()
	{
		StandInEngine.RunFrame();
		return Car(0);
	}

	[Fact]
	public void LeftTurnBlinksTheLeftLampsNearTheSegmentsEndOnly()
	{
		PlayerAway();
		Branch(0);
		var car = Car0AfterStart();

		Assert.True(RunUntil(() => car.transform.position.z > -10));
		Assert.Equal(SignalType.None, car.Signals);
		Assert.True(RunUntil(() => car.transform.position.z > -5));
		Assert.Equal(SignalType.Left, car.Signals);
		Assert.True(car.leftSignals[0].particles.isPlaying);
		Assert.False(car.rightSignals[0].particles.isPlaying);

		Assert.True(RunUntil(() => car.transform.position.x < -10));
		Assert.False(car.leftSignals[0].particles.isPlaying);
	}

	[Fact]
	public void CarThatHitsThePlayerShowsHazardAndStopsThePlayerDiesAndTheCameraLooksAtTheRagdoll()
	{
		Branch(1);
		var car = Car0AfterStart();
		StandInEngine.RunFrame();
		scene.game.StartGame();

		Assert.True(RunUntil(() => !scene.player.IsAlive));
		Assert.Equal(SignalType.Both, car.Signals);
		Assert.True(car.leftSignals[0].particles.isPlaying && car.rightSignals[0].particles.isPlaying);
		// The car gets half a second to come to rest and must then stay put for two more.
		StandInEngine.Run(0.5f);
		var crashedAt = car.transform.position;
		StandInEngine.Run(2);
		Near(crashedAt, car.transform.position);
		Assert.True(Faces(scene.cameraController.transform, scene.player.PlayerBodyRoot));
	}

	[Fact]
	public void ParkedCarsAreReusedByTheNextLevelAndBrakeAtTheirFirstStop()
	{
		var first = Car0AfterStart();
		var parked = CarsManager.Instance.cars.ToArray();
		StandInEngine.Run(0.5f);
		Assert.True(first.stopSignals[0].particles.isPlaying);

		scene.game.LoadLevel(1);
		StandInEngine.RunFrame();

		Assert.Equal(2, CarsManager.Instance.cars.Count);
		Assert.All(CarsManager.Instance.cars, c => Assert.Contains(c, parked));
		Assert.All(CarsManager.Instance.cars, c => Assert.True(c.stopSignals[0].particles.isPlaying));
	}
}
