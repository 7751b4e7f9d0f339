using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
	CameraController Rig => scene.cameraController;

	Vector3 PlayerAt => scene.player.transform.position;

	[Fact]
	public void CameraWaitsAtTheStartPoseThenAnimatesToTheEndPoseThenFollowsThePlayerAnchor()
	{
		StandInEngine.Run(0.5f);
		Near(PlayerAt + Rig.startAnimPosition.mainPosition, Rig.transform.position);
		Near(Quaternion.Euler(Rig.startAnimPosition.mainRotation) * Vector3.forward, Rig.transform.forward, 0.01f);

		scene.game.StartGame();
		StandInEngine.Run(Rig.startAnimationDuration - 0.01f);
		var end = PlayerAt + Rig.endAnimPosition.mainPosition;
		end.y = Rig.playerAnchor.position.y;
		Near(end, Rig.transform.position);
		Near(Quaternion.Euler(Rig.endAnimPosition.mainRotation) * Vector3.forward, Rig.transform.forward, 0.01f);

		StandInEngine.Run(2);
		Near(Rig.playerAnchor.position, Rig.transform.position);
		Assert.True(Faces(Rig.transform, Rig.playerRotationAnchor));
	}

	[Fact]
	public void LevelCompleteMovesTheRigToAPresetAndANewResetStopsIt()
	{
		StandInEngine.Run(0.5f);
		scene.game.CompleteLevel();
		StandInEngine.Run(Rig.levelCompleteAnimationDuration + 0.1f);
		Assert.Contains(Rig.levelCompleteCameraAngles, p => Vector3.Distance(p.mainPosition, Rig.playerAnchor.localPosition) < 0.01f
			&& Vector3.Distance(Quaternion.Euler(p.mainRotation) * Vector3.forward, Rig.mainCameraAnchor.forward) < 0.01f);

		scene.game.CompleteLevel();
		StandInEngine.Run(0.3f);
		scene.game.NextLevel();
		StandInEngine.Run(1);
		Near(Rig.defaultCameraPreset.mainPosition, Rig.playerAnchor.localPosition, 0.001f);
	}

	[Fact]
	public void LevelCompleteWithNoPresetsConfiguredHoldsTheDefaultPreset()
	{
		Rig.levelCompleteCameraAngles = new CameraPositionsPreset[0];
		StandInEngine.Run(0.5f);
		scene.game.CompleteLevel();
		StandInEngine.Run(Rig.levelCompleteAnimationDuration + 0.1f);
		Near(Rig.defaultCameraPreset.mainPosition, Rig.playerAnchor.localPosition, 0.001f);
	}

	[Fact]
	public void SpectateLooksAtTheFirstBotAndNextBotPicksABot()
	{
		Rig.enableSpectate = true;
		StandInEngine.Run(0.5f);
		typeof(CameraController).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
			.Single(m => m.GetCustomAttribute<DefaultUtility.ButtonAttribute>() != null).Invoke(Rig, null);
		Assert.Contains(scene.botsManager.bots, b => b.transform == Rig.mainCameraAnchor);

		Rig.watchToFirst = true;
		scene.game.StartGame();
		StandInEngine.Run(1.5f);
		scene.game.CompleteLevel();
		StandInEngine.Run(2);
		Assert.Equal(scene.botsManager.bots[0].transform, Rig.mainCameraAnchor);
		Assert.True(Faces(Rig.transform, scene.botsManager.bots[0].transform));
	}

	[Fact]
	public void ShakeMovesTheCameraThenItSettles()
	{
		StandInEngine.Run(0.5f);
		var gameplay = GameSettings.Data.gameplay;
		Rig.Shake();
		StandInEngine.Run(gameplay.shFadeIn + 0.1f);
		Assert.True(Rig.cam.transform.localPosition.magnitude > 0.05f);

		StandInEngine.Run(gameplay.shFadeOut);
		Near(Vector3.zero, Rig.cam.transform.localPosition, 0.001f);
	}

	[Fact]
	public void StandTurnsAndCullingPlaneKeepsFarClipMinus15BehindItsAnchor()
	{
		scene.player.transform.position = new Vector3(100, 0, 5);
		StandInEngine.Run(1);
		float yaw = scene.cameraStand.transform.rotation.eulerAngles.y;
		StandInEngine.RunFrame();
		Assert.InRange((scene.cameraStand.transform.rotation.eulerAngles.y - yaw + 360) % 360, 1, 30);

		Near(new Vector3(100 - 300 + 15, 0, 5), scene.cullingPlane.transform.position);
	}
}
