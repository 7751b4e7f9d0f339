using UnityEngine;

public static class DevLogs
{
	/// <summary>
	/// Writes the message to the log in that colour, as console rich text.
	/// </summary>
	public static void Log(string message, Color color)
	{
		Debug.Log(string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), message));
	}
}
