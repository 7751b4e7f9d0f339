/*
 * Drives a follow camera for the player. Reset restores the default anchor offsets and parks the
 * camera at the start-animation pose. StartGame tweens from the start pose to the end pose and
 * then clears presetEnabled, which hands control to the per-step follow. FixedUpdate computes a
 * target position (cameraPos) and a look rotation (targetRotation), and Update eases the transform
 * toward both at rates chosen by screen orientation. LevelComplete tweens the anchor offsets from
 * the default preset to a completion angle. While presetEnabled is true both update loops return
 * at once, so the scripted pose owns the transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public PlayerController player;

	public Camera cam;

	public float startAnimationDuration;

	public CameraPositionsPreset startAnimPosition;

	public CameraPositionsPreset endAnimPosition;

	[Space]
	public bool enableSpectate;

	public bool watchToFirst = false;

	[Space]
	public bool enableAnimation = true;

	public float levelCompleteAnimationDuration;

	public CameraPositionsPreset defaultCameraPreset;

	public CameraPositionsPreset[] levelCompleteCameraAngles;

	/// <summary>
	/// Completion preset chosen by LevelComplete and read by AnimatedMoveCamera on every tween
	/// step.
	/// </summary>
	protected CameraPositionsPreset levelCompleteCameraAngle;

	public Transform mainCameraAnchor;

	[Space]
	public Transform playerAnchor;

	public Transform playerRotationAnchor;

	[Space]
	public Transform fakeLookTransform;

	public bool lockHorizontalPosition;

	public float horizontalDltX;

	[Header("Vertical orientation")]
	public float verticalMoveLerp = 10f;

	public float verticalRotateLerp = 15f;

	[Header("Horizontal orientation")]
	public float horizontalMoveLerp;

	public float horizontalRotateLerp;

	/// <summary>
	/// Handle of the running completion tween, kept so Reset can stop it before re-applying the
	/// default preset.
	/// </summary>
	protected IEnumerator completeAnimation;
	protected IEnumerator startAnimation;

	[ConditionalHide(nameof(fullFollowing), false, true)]
	public Vector3 followingAxis;

	protected Vector3 position;

	protected Quaternion rotation;

	protected Vector3 angleDlt;

	/// <summary>
	/// True while a scripted pose owns the camera; FixedUpdate and Update return early until
	/// StartGame's tween sets it false.
	/// </summary>
	protected bool presetEnabled = true;

	public bool enableRotation = true;

	public bool enableFollowing = true;

	public bool fullFollowing = true;

	/// <summary>
	/// Look rotation computed on the physics step and approached by Update's Slerp.
	/// </summary>
	private Quaternion targetRotation;
	/// <summary>
	/// Smoothed follow target: FixedUpdate lerps it toward the anchor and Update lerps the
	/// transform toward it, giving two stages of easing.
	/// </summary>
	private Vector3 cameraPos;
	private Vector3 calculatedPos;

	public Transform playerRagdollAnchor => player.PlayerBodyRoot;

	/// <summary>
	/// Rates are per second and get scaled by the step delta; with verticalMoveLerp 10 and a 0.02 s
	/// fixed step, each FixedUpdate closes 20% of the gap.
	/// </summary>
	public float moveLerp => ScreenOrientation.IsVertical ? verticalMoveLerp :  horizontalMoveLerp;

	public float rotateLerp => ScreenOrientation.IsVertical ? verticalRotateLerp :  horizontalRotateLerp;

	private void Start()
	{
		angleDlt = transform.rotation.eulerAngles - playerRotationAnchor.rotation.eulerAngles;
	}

	public void Reset()
	{
		if (completeAnimation != null)
		{
		    StopCoroutine(completeAnimation);
		    completeAnimation = null;
		}

		// Anchor offsets are restored first because the camera position below is read back from
		// playerAnchor.
		playerAnchor.localPosition = defaultCameraPreset.mainPosition;
		mainCameraAnchor.localRotation = Quaternion.Euler(defaultCameraPreset.mainRotation);
		playerRotationAnchor.localPosition = defaultCameraPreset.cameraLookPosition;

		// Seeds the follow state and the look rotation from the settled anchor pose, so following
		// resumes from there once presetEnabled clears.
		transform.position = position = cameraPos = playerAnchor.position;
		fakeLookTransform.LookAt(playerRotationAnchor);
		transform.LookAt(playerRotationAnchor);
		targetRotation = transform.rotation;

		presetEnabled = true;

		// The visible pose becomes the start pose relative to the player, which matches
		// StartAnimationLerp at val 0.
		transform.position = player.transform.position + startAnimPosition.mainPosition;
		transform.rotation = Quaternion.Euler(startAnimPosition.mainRotation);
	}

	[DefaultUtility.Button]
	protected void NextBot()
	{
		// Retargets mainCameraAnchor to a random bot; spectate look-at and the horizontal-lock
		// branch read this anchor.
		mainCameraAnchor = Singletone<BotsManager>.Instance.RandomBot().transform;
	}

	public void StartGame()
	{
		// The third argument clears presetEnabled, which is what lets FixedUpdate and Update take
		// over from the tween.
		startAnimation = this.StartLerp(startAnimationDuration, StartAnimationLerp, () => presetEnabled = false);
	}

	protected void StartAnimationLerp(float val)
	{
		// The offset is lerped in player-relative space so the pose tracks a moving player, and
		// the height is pinned to the follow anchor so following resumes level.
		Vector3 pos = player.transform.position + Vector3.Lerp(startAnimPosition.mainPosition, endAnimPosition.mainPosition, val);
		pos.y = FollowingPosition().y;
		transform.position = pos;
		transform.rotation = Quaternion.Lerp(Quaternion.Euler(startAnimPosition.mainRotation), Quaternion.Euler(endAnimPosition.mainRotation), val);
	}

	private void FixedUpdate()
	{
		if(presetEnabled) return;

		// In this mode the anchor is re-read every step, so it tracks whichever bot FirstBot
		// returns.
		if(enableSpectate && watchToFirst) mainCameraAnchor = Singletone<BotsManager>.Instance.FirstBot().transform;

		if (lockHorizontalPosition)
		{
		    // Horizontal lock: x eases toward the anchor plus horizontalDltX, y comes from the
		    // player anchor, and z snaps to the anchor. For example, x 0, anchor x 4, dlt 1, dt
		    // 0.02 and rate 10 give 5·0.2 = 1.
		    cameraPos = calculatedPos = new Vector3(Mathf.Lerp(transform.position.x, mainCameraAnchor.position.x + horizontalDltX, Time.fixedDeltaTime * moveLerp), FollowingPosition().y, mainCameraAnchor.position.z);
		    cameraPos.z = mainCameraAnchor.position.z;
		}
		else
		{
		    calculatedPos = FollowingPosition();
		    // Each step closes the fraction fixedDeltaTime·moveLerp of the gap; a product of 1 or
		    // more snaps, since Vector3.Lerp clamps t.
		    cameraPos = Vector3.Lerp(cameraPos, calculatedPos, Time.fixedDeltaTime * moveLerp);
		}

		// C# binds && before ||, so the target refreshes when rotation is enabled, or when the
		// game is neither started nor about to start with animation on, or when the player is
		// dead.
		if (enableRotation || ((GameController.State != GameState.Started && GameController.State != GameState.toStart && enableAnimation || !player.IsAlive)))
		{
		    // Spectate looks at the anchor; otherwise the camera looks at the live rotation anchor
		    // or, after death, at the ragdoll root.
		    if (enableSpectate)
		        targetRotation = Quaternion.LookRotation(mainCameraAnchor.position - transform.position);
		    else 
		        targetRotation = Quaternion.LookRotation((player.IsAlive ? playerRotationAnchor : playerRagdollAnchor).position - transform.position);
		}
	}

	private void Update()
	{
		if(presetEnabled) return;
		if (enableFollowing)
		{
		    // Second easing stage toward cameraPos, using the render-frame delta.
		    transform.position = Vector3.Lerp(transform.position, cameraPos, Time.deltaTime * moveLerp);
		}

		// Unlike FixedUpdate, spectate blocks the enableRotation path here, so in spectate the
		// Slerp runs only under the game-state or death conditions.
		if (!enableSpectate && enableRotation || ((GameController.State != GameState.Started && GameController.State != GameState.toStart && enableAnimation || !player.IsAlive)))
		{
		    transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateLerp);
		}
		else if (GameController.State == GameState.Completed && enableAnimation)
		{
		    // The three *New* targets are never assigned, so they hold their defaults.
		    mainCameraAnchor.transform.localRotation = Quaternion.Lerp(mainCameraAnchor.transform.localRotation, mainCameraAnchorNewRotation, Time.deltaTime * rotateLerp);
		    playerAnchor.localPosition = Vector3.Lerp(playerAnchor.localPosition, playerAnchorNewPos, Time.deltaTime * rotateLerp);
		    playerRotationAnchor.localPosition = Vector3.Lerp(playerRotationAnchor.localPosition, playerRotationAnchorNewPos, Time.deltaTime * rotateLerp);
		}
	}

	private Vector3 FollowingPosition()
	{
		// World position of playerAnchor, which already carries the preset offset set on its
		// localPosition.
		return playerAnchor.position;
	}

	public void Shake()
	{
		// All shake parameters come from gameplay settings; the influences are set on the returned
		// shake instance after it starts.
		var gp = GameSettings.Data.gameplay;

		var shake = EZCameraShake.CameraShaker.Instance.ShakeOnce(gp.shMagnitude, gp.shRoughness, gp.shFadeIn, gp.shFadeOut);
		shake.PositionInfluence = gp.shPosInf;
		shake.RotationInfluence = gp.shRotInf;
	}

	private Quaternion mainCameraAnchorNewRotation;
	private Vector3 playerAnchorNewPos;
	private Vector3 playerRotationAnchorNewPos;

	/// <summary>
	/// Picks a random completion angle if any are configured; with an empty array the previously
	/// chosen angle is reused, or the default preset while none has been chosen.
	/// </summary>
	public void LevelComplete()
	{
		if (!enableAnimation) return;

		if (levelCompleteCameraAngles.Length > 0)
			levelCompleteCameraAngle = levelCompleteCameraAngles[Random.Range(0, levelCompleteCameraAngles.Length)];
		else if (levelCompleteCameraAngle == null)
			levelCompleteCameraAngle = defaultCameraPreset;

		// The empty callback means nothing follows the tween; the handle is kept only so Reset can
		// stop it.
		completeAnimation = this.StartLerp(levelCompleteAnimationDuration, AnimatedMoveCamera, () => { });
	}

	protected void AnimatedMoveCamera(float val)
	{
		// Always tweens from the default preset rather than the current pose, so a repeat call
		// restarts from the default offsets; at val 0.5 each value is the midpoint of the two
		// presets.
		mainCameraAnchor.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(defaultCameraPreset.mainRotation), Quaternion.Euler(levelCompleteCameraAngle.mainRotation), val);
		playerAnchor.localPosition = Vector3.Lerp(defaultCameraPreset.mainPosition, levelCompleteCameraAngle.mainPosition, val);
		playerRotationAnchor.localPosition = Vector3.Lerp(defaultCameraPreset.cameraLookPosition, levelCompleteCameraAngle.cameraLookPosition, val);
	}
}

/// <summary>
/// Serializable camera pose: mainRotation is Euler angles, mainPosition and cameraLookPosition are
/// offsets applied to the anchors, or player-relative for the start and end presets.
/// </summary>
[System.Serializable]
public class CameraPositionsPreset
{
	public Vector3 mainRotation;

	public Vector3 mainPosition;

	public Vector3 cameraLookPosition;
}
