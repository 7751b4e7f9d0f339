/*
 * Holds the tunable gameplay values and the UI screens on one singleton, reached as Instance, Data
 * or UI. GetScreen returns the first listed screen of the requested type, or null if none matches.
 */
using System.Linq;
using UnityEngine;

public class GameSettings : Singletone<GameSettings>
{
	public GameplaySettings gameplay = new GameplaySettings();

	public MonoBehaviour[] screens = new MonoBehaviour[0];

	public static GameSettings Data => Instance;

	public static GameSettings UI => Instance;

	public T GetScreen<T>() where T : MonoBehaviour
	{
		return screens.OfType<T>().FirstOrDefault();
	}
}

[System.Serializable]
public class GameplaySettings
{
	[Header("Cars")]
	// World units per fixed step, and the forward ray's length at rest (x) and at full speed (y).
	public float carSpeed = 0.15f;

	public Vector2 carRayDistance = new Vector2(1.5f, 4f);

	/// <summary>
	/// Layer 8 only, the layer GameScene puts cars on.
	/// </summary>
	public LayerMask carRayMask = 1 << 8;

	public float CarsMoveAxeleration = 0.005f;

	public float CarsStopAxeleration = 0.02f;

	public float carRotateSpeed = 0.2f;

	public float minimalStopDuration = 1f;

	// Fractions of cruise speed and of a segment.
	public float minimalSpeedForStop = 0.5f;

	public float distanceToDisableSignal = 0.3f;

	public float distanceToEnableSignal = 0.3f;

	public float minimalAngleForSignal = 10f;

	public float durationObstackleLeave = 2f;

	public float obstackleRayLength = 3f;

	public float rayToObstackleAngle = 45f;

	[Header("Camera shake")]
	public float shMagnitude = 2f;

	public float shRoughness = 10f;

	public float shFadeIn = 0.1f;

	public float shFadeOut = 1f;

	/// <summary>
	/// Per-axis weights of the shake's position and rotation offsets.
	/// </summary>
	public Vector3 shPosInf = new Vector3(0.25f, 0.25f, 0.25f);

	public Vector3 shRotInf = new Vector3(1f, 1f, 1f);

	[Header("Missions")]
	// Seconds.
	public float dailyMissionDelay = 24 * 60 * 60;
}
