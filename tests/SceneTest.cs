using UnityEngine;
using Xunit;

// The engine stand-in's scene is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh scene, built as the start builds it, with empty PlayerPrefs.
/// </summary>
public abstract class SceneTest
{
	protected GameScene scene;

	protected SceneTest()
	{
		StandInEngine.ClearScene();
		PlayerPrefs.DeleteAll();
		Random.InitState(1);
		scene = GameScene.Build();
	}

	protected CarController Car(int i) => CarsManager.Instance.cars[i];

	/// <summary>Runs frames until the condition holds; false if it does not within the time.</summary>
	protected static bool RunUntil(System.Func<bool> condition, float seconds = 20)
	{
		for (float end = Time.time + seconds; Time.time < end; StandInEngine.RunFrame())
			if (condition()) return true;
		return false;
	}

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
	}

	/// <summary>Whether t faces target, within a few degrees.</summary>
	protected static bool Faces(Transform t, Transform target) => Vector3.Angle(t.forward, target.position - t.position) < 3;
}
