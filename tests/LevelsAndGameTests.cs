using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelsAndGameTests : SceneTest
{
	[Fact]
	public void GameGoesToStartStartedCompletedAndLoadsTheSavedNextLevel()
	{
		PlayerPrefs.SetInt(GameController.LevelKey, 1);
		StandInEngine.RunFrame();
		Assert.Equal(GameState.toStart, GameController.State);
		Assert.Equal(Complexity.Medium, scene.game.CurrentLevel.complexity);

		scene.game.StartGame();
		Assert.Equal(GameState.Started, GameController.State);
		scene.game.CompleteLevel();
		Assert.Equal(GameState.Completed, GameController.State);

		var old = scene.game.CurrentLevel;
		scene.game.NextLevel();
		Assert.Equal(GameState.toStart, GameController.State);
		Assert.True(old == null);
		// Past the two start levels, the pattern's first entry: Medium.
		Assert.Equal(Complexity.Medium, scene.game.CurrentLevel.complexity);
		Assert.Equal(2, PlayerPrefs.GetInt(GameController.LevelKey));
	}

	[Fact]
	public void GetLevelTakesStartLevelsThenRepeatsThePatternDebugAndExceptRules()
	{
		var db = scene.levelsDatabase;
		var easy2 = GameScene.Create<Level>("Easy 2", scene.assets);
		db.allLevels.Add(easy2);
		db.Init();

		Assert.Same(db.startLevels[0], db.GetLevel(0));
		Assert.Same(db.startLevels[1], db.GetLevel(1));
		Assert.Equal(Complexity.Medium, db.GetLevel(2).complexity);
		Assert.Equal(Complexity.Easy, db.GetLevel(3).complexity);
		Assert.Equal(Complexity.Medium, db.GetLevel(4).complexity);

		for (int i = 0; i < 10; i++) Assert.Same(easy2, db.GetComplexityElement(Complexity.Easy, db.allLevels[0]));
		Assert.Same(db.allLevels[0], db.GetComplexityElement(Complexity.Easy, easy2));

		db.debug = true;
		db.debugLevel = easy2;
		Assert.Same(easy2, db.GetLevel(0));
		Assert.Same(easy2, db.GetComplexityElement(Complexity.Medium));
	}

	[Fact]
	public void RemoteSetDataIsTheIndicesOfItsLevelsInAllLevels()
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		scene.levelsDatabase.GetDataForRemoteSet();
		Console.SetOut(console);
		Assert.Equal("1,0", output.ToString().Trim());
	}
}
