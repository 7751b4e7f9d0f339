/*
 * Shows a remaining time as hours, minutes and seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionsScreen : MonoBehaviour
{
	public Text timerText;

	public void UpdateTimer(TimeSpan timeLeft)
	{
		timerText.text = timeLeft.ToString(@"hh\:mm\:ss");
	}
}
