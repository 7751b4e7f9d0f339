/*
 * Builds the whole game scene in code and sets each component's references as the inspector would.
 * Build first makes an inactive assets root and puts the car and level prefabs under it. It then
 * creates the settings, pool, levels database, player with its camera rig, culling plane, bots and
 * daily missions. Last it hands the game controller the database, rig and pool. Nothing starts
 * playing here; behaviours get their Start only once the engine runs frames.
 */
using System.Collections.Generic;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code the scene that Unity would load, with the fields that the
/// inspector would hold. Prefabs sit under an inactive assets object, as assets outside the scene.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Cars' colliders go on this layer, which GameplaySettings.carRayMask (1 &lt;&lt; 8) selects,
	/// so car rays hit other cars.
	/// </summary>
	public const int CarLayer = 8;

	public Transform assets;
	public GameSettings settings;
	public MissionsScreen missionsScreen;
	public CarsPool carsPool;
	public LevelsDatabase levelsDatabase;
	public PlayerController player;
	public CameraController cameraController;
	public CullingPlaneController cullingPlane;
	public CameraStand cameraStand;
	public BotsManager botsManager;
	public DailyMissionsController dailyMissions;
	public GameController game;

	/// <summary>
	/// Returns the requested component on a new named object, either one it already has, such as
	/// the Transform of every object, or a new one; the parent is set before the position, so
	/// position stays in world space.
	/// </summary>
	public static T Create<T>(string name, Transform parent = null, Vector3 position = default) where T : Component, new()
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// Since next points must exist when a waypoint is made, routes are written from their far ends
	/// inward.
	/// </summary>
	public static Waypoint Point(Transform level, float x, float z, params Waypoint[] next)
	{
		var point = Create<Waypoint>("Waypoint", level, new Vector3(x, 0, z));
		point.nextPoint = next;
		return point;
	}

	public static CameraPositionsPreset Preset(Vector3 rotation, Vector3 position, Vector3 look)
	{
		return new CameraPositionsPreset { mainRotation = rotation, mainPosition = position, cameraLookPosition = look };
	}

	/// <summary>
	/// A single lamp child of the car, returned as a one-element array to fill the car's signal
	/// array fields.
	/// </summary>
	TurnSignalController[] Lamp(Transform car, string name, Color color)
	{
		var lamp = Create<TurnSignalController>(name, car);
		lamp.particles = lamp.gameObject.AddComponent<ParticleSystem>();
		lamp.setColorOnStart = true;
		lamp.startColor = color;
		return new[] { lamp };
	}

	/// <summary>
	/// The solid box runs from the car's base up to 1.5 and is 2 wide and long.
	/// </summary>
	CarController CarPrefab(string name)
	{
		var car = Create<CarController>(name, assets);
		car.gameObject.layer = CarLayer;
		var box = car.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.75f, 0);
		box.size = new Vector3(2, 1.5f, 2);
		car.stopSignals = Lamp(car.transform, "Brake", Color.red);
		car.leftSignals = Lamp(car.transform, "Left", Color.yellow);
		car.rightSignals = Lamp(car.transform, "Right", Color.yellow);
		return car;
	}

	/// <summary>
	/// At x: a start, then a fork 20 ahead to a left dead end and to a straight road that turns
	/// right to its end; a second car starts 15 behind the first.
	/// </summary>
	Level LevelPrefab(string name, Complexity complexity, float x)
	{
		var level = Create<Level>(name, assets);
		level.complexity = complexity;
		var t = level.transform;
		// For x = 60: a fork at (60, 0), a dead end at (40, 0), and a road through (60, 20) to
		// (80, 20).
		var fork = Point(t, x, 0, Point(t, x - 20, 0), Point(t, x, 20, Point(t, x + 20, 20)));
		var start = Point(t, x, -20, fork);
		level.carPoints = new[] { start, Point(t, x, -35, start) };
		return level;
	}

	public static GameScene Build()
	{
		var scene = new GameScene();
		// Deactivated before any prefab goes under it, so prefabs kept here get no Start or
		// Update.
		scene.assets = new GameObject("Assets").transform;
		scene.assets.gameObject.SetActive(false);

		scene.settings = Create<GameSettings>("GameSettings");
		scene.missionsScreen = Create<MissionsScreen>("MissionsScreen");
		scene.missionsScreen.timerText = scene.missionsScreen.gameObject.AddComponent<Text>();
		scene.settings.screens = new MonoBehaviour[] { scene.missionsScreen };

		Create<CarsManager>("CarsManager");
		scene.carsPool = Create<CarsPool>("CarsPool");
		scene.carsPool.parent = scene.carsPool.transform;
		scene.carsPool.carPrefabs = new[] { scene.CarPrefab("Sedan"), scene.CarPrefab("Truck") };

		var levels = scene.levelsDatabase = ScriptableObject.CreateInstance<LevelsDatabase>();
		levels.allLevels.Add(scene.LevelPrefab("Level Easy", Complexity.Easy, 0));
		levels.allLevels.Add(scene.LevelPrefab("Level Medium", Complexity.Medium, 60));
		levels.startLevels.AddRange(levels.allLevels);
		levels.pattern.AddRange(new[] { Complexity.Medium, Complexity.Easy });
		// allLevels holds Easy at 0 and Medium at 1, so this lists Medium, then Easy.
		levels.levelsForRemoteSet.AddRange(new[] { levels.allLevels[1], levels.allLevels[0] });

		// The player stands on the straight road's right turn of the first level.
		var player = scene.player = Create<PlayerController>("Player", null, new Vector3(10, 0, 20));
		player.gameObject.tag = "Player";
		// Centred on the player, this trigger spans y from -1 to 1 and so meets a car's box, which
		// spans 0 to 1.5; PlayerController.OnTriggerEnter then kills the player.
		var trigger = player.gameObject.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(1, 2, 1);
		player.bodyRoot = Create<Transform>("Ragdoll", player.transform, new Vector3(10, 0.5f, 21));

		// The player needs the rig because its death calls cameraController.Shake.
		var rig = scene.cameraController = player.cameraController = Create<CameraController>("CameraRig");
		rig.player = player;
		rig.cam = Create<Camera>("Camera", rig.transform);
		rig.cam.farClipPlane = 300;
		rig.cam.gameObject.AddComponent<CameraShaker>();
		rig.fakeLookTransform = Create<Transform>("FakeLook", rig.transform);
		rig.mainCameraAnchor = Create<Transform>("MainCameraAnchor", player.transform, player.transform.position);
		rig.playerAnchor = Create<Transform>("PlayerAnchor", rig.mainCameraAnchor);
		rig.playerRotationAnchor = Create<Transform>("PlayerRotationAnchor", rig.mainCameraAnchor);
		rig.startAnimationDuration = 1;
		rig.levelCompleteAnimationDuration = 1;
		rig.startAnimPosition = Preset(new Vector3(60, 0, 0), new Vector3(0, 20, -12), Vector3.zero);
		rig.endAnimPosition = Preset(new Vector3(35, 0, 0), new Vector3(0, 8, -10), Vector3.zero);
		rig.defaultCameraPreset = Preset(Vector3.zero, new Vector3(0, 8, -10), new Vector3(0, 1, 0));
		rig.levelCompleteCameraAngles = new[] { Preset(new Vector3(0, 90, 0), new Vector3(0, 4, -8), new Vector3(0, 1, 0)), Preset(new Vector3(0, -45, 0), new Vector3(0, 6, -6), new Vector3(0, 2, 0)) };
		rig.horizontalMoveLerp = rig.horizontalRotateLerp = 5;

		scene.cullingPlane = Create<CullingPlaneController>("CullingPlane");
		scene.cullingPlane.cm = rig.cam;
		scene.cullingPlane.anchor = player.transform;
		scene.cameraStand = Create<CameraStand>("CameraStand");
		scene.cameraStand.rotateSpeed = 30;

		scene.botsManager = Create<BotsManager>("BotsManager");
		// Bots get no collider, so cars never trigger them.
		scene.botsManager.bots.Add(Create<PlayerController>("Bot 1", null, new Vector3(-10, 0, 30)));
		scene.botsManager.bots.Add(Create<PlayerController>("Bot 2", null, new Vector3(30, 0, -10)));

		scene.dailyMissions = Create<DailyMissionsController>("DailyMissions");
		scene.dailyMissions.allCompositeMissions = new List<CompositeMission> { Composite("daily1"), Composite("daily2") };

		// Its Start initialises the database and loads the level stored under LevelKey, using the
		// settings, pool and rig set above.
		scene.game = Create<GameController>("GameController");
		scene.game.levelsDatabase = levels;
		scene.game.cameraController = rig;
		scene.game.carsPool = scene.carsPool;
		return scene;
	}

	/// <summary>
	/// For "daily1" the parts are keyed daily1.0 and daily1.1, and the composite is completed only
	/// when PlayerPrefs holds 1 under both.
	/// </summary>
	static CompositeMission Composite(string key)
	{
		var composite = ScriptableObject.CreateInstance<CompositeMission>();
		composite.key = key;
		for (int i = 0; i < 2; i++)
		{
			var mission = ScriptableObject.CreateInstance<Mission>();
			mission.key = key + "." + i;
			composite.missions.Add(mission);
		}
		return composite;
	}
}
