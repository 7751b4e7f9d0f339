using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part, running the scene's frames, tapping to start after a
/// second, completing the level and loading the next, and printing what the game does each second.
/// </summary>
public static class Program
{
	public static void Main()
	{
		UnityEngine.Random.InitState(7);
		var scene = GameScene.Build();
		Console.Write("Remote-set data: ");
		scene.levelsDatabase.GetDataForRemoteSet();

		for (int second = 1; second <= 20; second++)
		{
			StandInEngine.Run(1);
			if (second == 1 || second == 14) scene.game.StartGame();
			if (second == 11) scene.game.CompleteLevel();
			if (second == 13) scene.game.NextLevel();

			var cars = CarsManager.Instance.cars.Select(c => $"{c.transform.position} {c.Signals}{(c.stopSignals[0].particles.isPlaying ? " brakes" : "")}");
			Console.WriteLine($"{second,2}s {GameController.State} | cars {string.Join(", ", cars)} | player {(scene.player.IsAlive ? "alive" : "dead")} | camera {scene.cameraController.cam.transform.position} | plane x {scene.cullingPlane.transform.position.x:F0} | missions {scene.missionsScreen.timerText.text}");
		}
	}
}
