/// <summary>
/// A serializable obstacle flag pair and the four turn signal states.
/// </summary>
[System.Serializable]
public struct Obstacle
{
	public bool enabled;

	public bool hasObstacle;
}

public enum SignalType
{
	None,
	Left,
	Right,
	Both
}
