using UnityEngine;

public class Level : MonoBehaviour
{
	public Complexity complexity;

	/// <summary>
	/// Each of these starts one car, driving toward the waypoint's next point.
	/// </summary>
	public Waypoint[] carPoints;
}

public enum Complexity
{
	Easy,
	Medium,
	Hard,
	Boss
}
