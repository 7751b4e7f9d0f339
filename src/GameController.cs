using System.Collections.Generic;
using UnityEngine;

public enum GameState
{
	toStart,
	Started,
	Completed
}

public class GameController : Singletone<GameController>
{
	public const string LevelKey = "Level";

	public static GameState State;

	public LevelsDatabase levelsDatabase;

	public CameraController cameraController;

	public CarsPool carsPool;

	public Level CurrentLevel { get; protected set; }

	protected int levelNumber;

	protected List<CarController> cars = new List<CarController>();

	private void Start()
	{
		levelsDatabase.Init();
		LoadLevel(PlayerPrefs.GetInt(LevelKey, 0));
	}

	/// <summary>
	/// Replaces the current level, parks its cars in the pool and spawns one car for each car start
	/// waypoint of the new one.
	/// </summary>
	public void LoadLevel(int num)
	{
		if (CurrentLevel != null) Destroy(CurrentLevel.gameObject);

		for (int i = 0; i < cars.Count; i++)
		{
			cars[i].Reset();
			cars[i].gameObject.SetActive(false);
		}
		cars.Clear();

		levelNumber = num;
		CurrentLevel = Instantiate(levelsDatabase.GetLevel(num));
		Debug.Log($"Level {num}: {CurrentLevel.complexity}");

		var gameplay = GameSettings.Data.gameplay;
		for (int i = 0; i < CurrentLevel.carPoints.Length; i++)
		{
			Waypoint point = CurrentLevel.carPoints[i];
			CarController car = carsPool.Spawn();
			car.Reset();
			car.gameObject.SetActive(true);
			// Init probes the floor below the car and aims its first signal from where it stands.
			car.transform.position = point.transform.position;
			car.Init(point, point.GetNext(), 0, gameplay.carSpeed, gameplay.carRayDistance);
			cars.Add(car);
		}

		State = GameState.toStart;
		cameraController.Reset();
	}

	/// <summary>
	/// The tap to play.
	/// </summary>
	public void StartGame()
	{
		State = GameState.Started;
		cameraController.StartGame();
	}

	public void CompleteLevel()
	{
		State = GameState.Completed;
		cameraController.LevelComplete();
		PlayerPrefs.SetInt(LevelKey, levelNumber + 1);
	}

	public void NextLevel()
	{
		LoadLevel(PlayerPrefs.GetInt(LevelKey, 0));
	}
}
