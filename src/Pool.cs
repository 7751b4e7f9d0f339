using System.Collections.Generic;
using UnityEngine;

public abstract class Pool<T> : MonoBehaviour where T : Component
{
	public Transform parent;

	protected List<T> pool = new List<T>();

	protected abstract T Instantiate();

	public abstract T Spawn();

	/// <summary>
	/// Drops the entries whose objects were destroyed.
	/// </summary>
	protected void ClearAllEmptyObjects()
	{
		pool.RemoveAll(p => p == null);
	}
}
