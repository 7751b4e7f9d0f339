/*
 * Moves a traffic car along a chain of waypoints. Move runs on the fixed step and advances a 0–1
 * progress value along the current segment; SmoothMoveUpdate renders that progress every frame.
 * Speed and acceleration are divided by the segment length, so world speed does not change from
 * segment to segment. A forward raycast stops the car, and side raycasts spot other cars and make
 * them pause their own side checks. Turn signals come from the bend between the next two segments
 * and light near each segment's end. Reset must run before Init, because Init derives per-segment
 * accelerations from values Reset loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarController : MonoBehaviour
{
	public Obstacle leftObstacle;

	public Obstacle rightObstacle;

	public TurnSignalController[] stopSignals;

	public TurnSignalController[] leftSignals;

	public TurnSignalController[] rightSignals;

	/// <summary>
	/// Signal for the upcoming bend, shown only near the segment end by EnableSignals.
	/// </summary>
	protected SignalType nextSignal = SignalType.None;

	protected SignalType signal = SignalType.None;

	[Space]
	public Waypoint startWaypoint;

	/// <summary>
	/// World-unit accelerations loaded from settings in Reset; InitPoints divides them by the
	/// segment length.
	/// </summary>
	protected float axelerationMove;

	protected float axelerationStop;

	/// <summary>
	/// Stop-ray length range: x at standstill, y at full speed.
	/// </summary>
	protected Vector2 raycastDistance;

	/// <summary>
	/// When true the model faces away from its travel direction: rotations look from the next point
	/// toward the car, and rays use -forward.
	/// </summary>
	public bool isForward = true;

	protected Waypoint previousWaypoint;

	protected Waypoint nextWaypoint, nextSecondWaypoint;

	protected float rotateSpeed;

	protected float speed = 0.15f;

	/// <summary>
	/// Progress along previous→next as a 0–1 fraction; currentlerpDistance trails it for display.
	/// </summary>
	protected float currentDistance;

	protected float currentlerpDistance;

	protected Vector3 previous, next;

	/// <summary>
	/// Per-step speed as a fraction of the segment; speed 0.15 on a 10-unit segment gives 0.015,
	/// about 67 steps to cross.
	/// </summary>
	protected float calculatedSpeed;

	protected float calculatedAxelerationMove;

	protected float calculatedAxelerationStop;

	protected float currentSpeed;

	protected float minimalStopDuration;

	protected Quaternion rotation;

	protected int myIndex = 2;

	protected LayerMask rayMask;

	protected bool crashed;

	protected bool stopSignal;

	protected bool canMove = true;

	/// <summary>
	/// Time of the last forward-ray hit; movement stays blocked for minimalStopDuration after it.
	/// </summary>
	private float lastStopTime = 0;
	private float prevRayDistance = 0f;

	protected bool StopSignal
	{
		get => stopSignal;
		set
		{
			// The early exit limits particle calls to real state changes.
			if (stopSignal == value) return;
			stopSignal = value;
			for (int i = 0; i < stopSignals.Length; i++)
			{
				stopSignals[i].SetState(value);
			}
		}
	}

	protected bool LeftSignal
	{
		set
		{
			for (int i = 0; i < leftSignals.Length; i++)
			{
				leftSignals[i].SetState(value);
			}
		}
	}

	protected bool RightSignal
	{
		set
		{
			for (int i = 0; i < rightSignals.Length; i++)
			{
				rightSignals[i].SetState(value);
			}
		}
	}

	public SignalType Signals
	{
		get => signal;
		set
		{
			// Reset writes the backing field and resets each light directly, so this guard stays
			// consistent with the lights.
			if (signal == value) return;
			signal = value;
			switch (signal)
			{
				case SignalType.Left: LeftSignal = true; RightSignal = false; break;
				case SignalType.Right: LeftSignal = false; RightSignal = true; break;
				case SignalType.Both: LeftSignal = true; RightSignal = true; break;
				case SignalType.None: LeftSignal = false; RightSignal = false; break;
			}
		}
	}

	/// <summary>
	/// One unit up and two units along -forward from the pivot, which is two units ahead in travel
	/// when isForward is true.
	/// </summary>
	protected Vector3 RaycastAnchor => transform.position + Vector3.up - transform.forward * (isForward ? 2 : -2);

	void OnEnable()
	{
		
	}

	private void OnDisable()
	{
		
	}

	public void Reset()
	{
		// Leaving the manager's list stops Move calls until Init adds the car again.
		if (Singletone<CarsManager>.Instance != null)
			Singletone<CarsManager>.Instance.cars.Remove(this);

		// Cancels coroutines running on this car before its state is rebuilt.
		StopAllCoroutines();

		// Obstacle is a struct, so each side gets its own copy.
		leftObstacle = rightObstacle = new Obstacle { enabled = true, hasObstacle = false };

		axelerationMove = GameSettings.Data.gameplay.CarsMoveAxeleration;
		axelerationStop = GameSettings.Data.gameplay.CarsStopAxeleration;

		currentSpeed = 0;
		currentDistance = currentlerpDistance = 0;

		canMove = true;
		crashed = false;

		nextSignal = SignalType.None;
		signal = SignalType.None;
		stopSignal = false;

		for (int i = 0; i < stopSignals.Length; i++)
		{
			stopSignals[i].Reset();
		}

		for (int i = 0; i < leftSignals.Length; i++)
		{
			leftSignals[i].Reset();
		}

		for (int i = 0; i < rightSignals.Length; i++)
		{
			rightSignals[i].Reset();
		}
	}

	/// <summary>
	/// dist is the starting fraction along first→second and rayDistance is the stop-ray range. The
	/// car is dropped to the floor first because InitPoints flattens both points to the car's
	/// current height.
	/// </summary>
	public void Init(Waypoint first, Waypoint second, float dist, float speed, Vector2 rayDistance, Waypoint defaultPoint = null)
	{

		rayMask = GameSettings.Data.gameplay.carRayMask;
		minimalStopDuration = GameSettings.Data.gameplay.minimalStopDuration;
		rotateSpeed = GameSettings.Data.gameplay.carRotateSpeed;
		raycastDistance = rayDistance;
		
		startWaypoint = defaultPoint;
		previousWaypoint = first;
		nextWaypoint = second;
		// GetNext picks at random, so caching the second hop fixes the route that the turn signal
		// is computed for.
		if (second != null) nextSecondWaypoint = second.GetNext();
		this.speed = speed;
		if(startWaypoint == null) startWaypoint = previousWaypoint;

		Vector3 pos = transform.position;
		// Floor probe hits layer 10 only (mask 1024), within 5 units below.
		pos.y = GetFloorPosition();
		transform.position = pos;

		InitWaypoints();

		// Places the car at fraction dist; for example, 0.25 between points 8 units apart puts it
		// 2 units from previous.
		pos = previous + (next - previous) * dist;
		transform.position = pos;

		rotation = isForward ? Quaternion.LookRotation(transform.position - next) : Quaternion.LookRotation(next - transform.position);
		transform.rotation = rotation;

		currentDistance = currentlerpDistance = Vector3.Distance(transform.position, previous) / Vector3.Distance(previous, next);

		// The Contains check avoids a second Move per step if Init runs again without Reset.
		if (!Singletone<CarsManager>.Instance.cars.Contains(this))
		    Singletone<CarsManager>.Instance.cars.Add(this);
	}

	protected float GetFloorPosition()
	{
		RaycastHit hit;
		if (Physics.Raycast(new Ray(transform.position, Vector3.down * 5), out hit, 5, 1024))
			return hit.point.y;

		// With no floor within 5 units the car sits at height 0.
		return 0;
	}

	private void Start()
	{
		Signals = SignalType.None;
		myIndex = Random.Range(2, 10);
	}

	private void OnTriggerEnter(Collider collision)
	{
		// A crash latches: after the first player contact, IsMoved stays false and the hazards
		// stay on until Reset.
		if (crashed) return;

		if (collision.CompareTag("Player"))
		{
			crashed = true;
			Signals = SignalType.Both;
		}
	}


	protected void InitWaypoints()
	{
		if (previousWaypoint == null) previousWaypoint = startWaypoint;
		// Fallbacks start the route from startWaypoint when Init received null points.
		if (nextWaypoint == null) nextWaypoint = previousWaypoint.GetNext();

		if (nextSecondWaypoint == null && nextWaypoint != null)
			nextSecondWaypoint = nextWaypoint.GetNext();

		InitPoints();

		currentDistance = currentlerpDistance = Vector3.Distance(transform.position, previous) / Vector3.Distance(previous, next);
	}

	public void SmoothMoveUpdate()
	{
		if (nextWaypoint != null && previousWaypoint != null)
		{
		    // Display progress chases logical progress at up to 10 segment-fractions per second,
		    // smoothing the fixed-step jumps.
		    currentlerpDistance = Mathf.MoveTowards(currentlerpDistance, currentDistance, Time.deltaTime * 10);
		    transform.position = Vector3.Lerp(previous, next, currentlerpDistance);
		    // rotateSpeed is a per-frame Slerp fraction and is not scaled by time.
		    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotateSpeed);
		}
	}

	public void Move()
	{
		// Progress moves before speed updates, so each step uses the speed computed on the
		// previous one.
		currentDistance += currentSpeed;
		if (currentDistance >= 1)
		{
		    // Any overshoot past 1 is dropped rather than carried into the next segment.
		    currentDistance = currentlerpDistance = 0;
		    FindNextPoint();
		}

		if (IsMoved) currentSpeed = Mathf.Min(calculatedSpeed, currentSpeed + calculatedAxelerationMove);
		else currentSpeed = Mathf.Max(0, currentSpeed - calculatedAxelerationStop);

		// Brake lights stay on while the speed ratio is below minimalSpeedForStop; with threshold
		// 0.5, 0.006 of 0.015 gives 0.4, so they are on.
		StopSignal = !(currentSpeed / calculatedSpeed >= GameSettings.Data.gameplay.minimalSpeedForStop);

		if (!crashed)
		{
			// With enable 0.2 the signals light from progress 0.8. Below distanceToDisableSignal
			// neither branch runs, so a signal lit at the end of one segment stays on into the
			// next.
			if (currentDistance >= GameSettings.Data.gameplay.distanceToDisableSignal && 1 - currentDistance > GameSettings.Data.gameplay.distanceToEnableSignal)
				DisableSignals();
			else if (1 - currentDistance <= GameSettings.Data.gameplay.distanceToEnableSignal)
				EnableSignals();

			// Crashed cars skip ray checks, since IsMoved already keeps them stopped.
			canMove = CheckMoveState();
			CheckObstackles();
		}
	}

	protected bool IsMoved => canMove && !crashed && Time.time - lastStopTime >= minimalStopDuration && !leftObstacle.hasObstacle && !rightObstacle.hasObstacle;

	/// <summary>
	/// False while a pause started by MakeObstacklesFree is running.
	/// </summary>
	public bool IsObstacklesFree => !leftObstacle.hasObstacle && !rightObstacle.hasObstacle && leftObstacle.enabled && rightObstacle.enabled;

	public void MakeObstacklesFree(bool isleft)
	{
		leftObstacle.enabled = false;
		rightObstacle.enabled = false;

		this.WaitAndStart(GameSettings.Data.gameplay.durationObstackleLeave,
			() => {
				leftObstacle = new Obstacle { enabled = true, hasObstacle = false };
				rightObstacle = new Obstacle { enabled = true, hasObstacle = false };
			});
	}

	protected void CheckObstackles()
	{
		float length = GameSettings.Data.gameplay.obstackleRayLength;
		float angle = GameSettings.Data.gameplay.rayToObstackleAngle;

		if (leftObstacle.enabled && rightObstacle.enabled)
		{
		    // Mirrored rays: left is turned by -angle and right by +angle about world up.
		    CastRayToObstackle(length, -angle, false);
		    CastRayToObstackle(length, angle, true);
		}
	}

	protected void CastRayToObstackle(float length, float angle, bool isleft)
	{
		// obs is a copy of the side's struct, so the hit branch writes to the fields directly.
		Obstacle obs = isleft ? leftObstacle : rightObstacle;
		RaycastHit hit;
		// The base direction is the travel direction (see isForward), rotated by angle about Y.
		Vector3 dir = Quaternion.AngleAxis(angle, Vector3.up) * ((isForward ? -1 : 1) * transform.forward);

		if (Physics.Raycast(new Ray(RaycastAnchor, dir), out hit, length, rayMask))
		{
			// Only the first hit is acted on; the side stays flagged until a ray misses.
			if (!obs.hasObstacle)
			{
				var c = hit.transform.GetComponent<CarController>();
				if (c != null)
				{
					// A free car hit by this ray stops its own side checks for
					// durationObstackleLeave while this car, now flagged, waits.
					if (c.IsObstacklesFree)
						c.MakeObstacklesFree(!isleft);

					if (isleft) leftObstacle.hasObstacle = true;
					else rightObstacle.hasObstacle = true;
				}
			}
		}
		else
		{
			// A miss clears the flag on that side and re-enables it.
			if (isleft)
			{
				leftObstacle.enabled = true;
				leftObstacle.hasObstacle = false;
			}
			else
			{
				rightObstacle.enabled = true;
				rightObstacle.hasObstacle = false;
			}
		}
	}

	protected bool CheckMoveState()
	{
		// Cooldown: after a forward hit the car reports blocked without casting for
		// minimalStopDuration.
		if (Time.time - lastStopTime < minimalStopDuration) return false;

		RaycastHit hit;

		// Ray length grows with speed; a range of (2, 6) at half speed gives 4.
		float rayDist = Mathf.Lerp(raycastDistance.x, raycastDistance.y, currentSpeed / calculatedSpeed);
		prevRayDistance = rayDist;

		if (Physics.Raycast(new Ray(RaycastAnchor, isForward ? -transform.forward : transform.forward), out hit, rayDist, rayMask))
		{
			// Each hit refreshes the cooldown, so the car stays stopped at least
			// minimalStopDuration after the way clears.
			lastStopTime = Time.time;
			return false;
		}

		return true;
	}

	protected void FindNextPoint()
	{
		// The cached second hop is used so the new segment matches the signal already shown.
		previousWaypoint = nextWaypoint;

		if (nextSecondWaypoint != null)
			nextWaypoint = nextSecondWaypoint;
		else
			nextWaypoint = nextWaypoint.GetNext();

		// Dead end: the car teleports to startWaypoint and restarts the route from there.
		if (nextWaypoint == null)
		{
			previousWaypoint = startWaypoint;
			nextWaypoint = previousWaypoint.GetNext();
			transform.position = startWaypoint.transform.position;
			transform.rotation = isForward ? Quaternion.LookRotation(transform.position - nextWaypoint.transform.position) : Quaternion.LookRotation(nextWaypoint.transform.position - transform.position);
		}

		nextSecondWaypoint = nextWaypoint.GetNext();

		InitPoints();
	}

	protected void InitPoints()
	{
		previous = previousWaypoint.transform.position;
		next = nextWaypoint.transform.position;

		// Both ends are flattened to the car's height so motion and look rotation stay horizontal.
		previous.y = next.y = transform.position.y;

		float d = Vector3.Distance(previous, next);

		float prevCalcSpeed = calculatedSpeed;

		calculatedSpeed = speed / d;
		calculatedAxelerationMove = axelerationMove / d;
		calculatedAxelerationStop = axelerationStop / d;

		// World speed is kept across segments: on a 15-unit segment 0.01 is 0.15 units per step,
		// which becomes 0.03 on a 5-unit one. A zero previous speed, as after Reset, starts the
		// car at rest.
		if (prevCalcSpeed == 0) currentSpeed = 0;
		else currentSpeed = currentSpeed / prevCalcSpeed * calculatedSpeed;

		rotation = isForward ? Quaternion.LookRotation(transform.position - next) : Quaternion.LookRotation(next - transform.position);

		InitNextSignal();
	}

	private float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		float dir = Vector3.Dot(Vector3.Cross(up, fwd), targetDir);

		if (dir > 0f)
			return 1f;
		if (dir < 0f)
			return -1f;
		return 0f;
	}

	protected void InitNextSignal()
	{
		if (nextWaypoint != null && nextSecondWaypoint != null)
			nextSignal = GetSignal(transform.position - nextWaypoint.transform.position, transform.position - nextSecondWaypoint.transform.position);
		else
			nextSignal = SignalType.None;
	}

	private SignalType GetSignal(Vector3 A, Vector3 B)
	{
		A.y = B.y = 0;

		// Bends shallower than minimalAngleForSignal get no signal.
		if (Vector3.Angle(A, B) < GameSettings.Data.gameplay.minimalAngleForSignal) return SignalType.None;
		// The sign of the 2D cross product in the XZ plane picks the turn side.
		if (-A.x * B.z + A.z * B.x < 0) return SignalType.Left;
		else return SignalType.Right;
	}

	protected void DisableSignals()
	{
		Signals = SignalType.None;
	}

	protected void EnableSignals()
	{
		Signals = nextSignal;
	}
}
