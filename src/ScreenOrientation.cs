/*
 * Vertical when the screen is taller than wide; a square screen is not.
 */
using UnityEngine;

public static class ScreenOrientation
{
	public static bool IsVertical => Screen.height > Screen.width;
}
