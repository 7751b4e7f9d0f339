/*
 * Each instance's Awake sets the static Instance, so the last to wake holds it.
 */
using UnityEngine;

public class Singletone<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance;

	protected virtual void Awake()
	{
		Instance = this as T;
	}
}
