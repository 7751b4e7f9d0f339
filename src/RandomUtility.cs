/*
 * Picks an element of the array at random; an empty array throws.
 */
using UnityEngine;

public static class RandomUtility
{
	public static object GetRandom(System.Array array)
	{
		return array.GetValue(Random.Range(0, array.Length));
	}
}
