using UnityEngine;

[CreateAssetMenu(fileName = "mission", menuName = "Game/Missions/mission")]
public class Mission : ScriptableObject
{
	public string key;

	public bool IsActive { get; set; }

	protected bool completed;

	/// <summary>
	/// Read from PlayerPrefs under the key, so a mission finished on an earlier day stays completed.
	/// </summary>
	public virtual bool IsCompleted => PlayerPrefs.GetInt(key, 0) == 1;

	/// <summary>
	/// Reads the mission's stored state back.
	/// </summary>
	public void Init()
	{
		completed = IsCompleted;
	}

	/// <summary>
	/// A mission that Init read back as finished stays inactive.
	/// </summary>
	public void ActivateMission()
	{
		IsActive = !completed;
	}
}
