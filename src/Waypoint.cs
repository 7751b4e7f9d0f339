/*
 * Graph node whose GetNext returns a random successor, or null when there is none.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
	public Waypoint[] nextPoint;

	public Waypoint GetNext()
	{
		if (nextPoint.Length == 0) return null;

		return (Waypoint)RandomUtility.GetRandom(nextPoint);
	}
}
