using System;
using System.Globalization;
using UnityEngine;

namespace DefaultUtility
{
	/// <summary>
	/// Shows the method as a button in the inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class ButtonAttribute : Attribute { }

	public static class DailyVisit
	{
		public const string FirstLaunchKey = "FirstLaunchDate";

		/// <summary>
		/// The first call stores today's date; each call returns the whole days from it to today.
		/// </summary>
		public static int GetNumberDaysSinceTheFirstLaunch(MonoBehaviour caller)
		{
			if (!PlayerPrefs.HasKey(FirstLaunchKey))
				PlayerPrefs.SetString(FirstLaunchKey, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

			DateTime firstLaunch = DateTime.ParseExact(PlayerPrefs.GetString(FirstLaunchKey), "yyyy-MM-dd", CultureInfo.InvariantCulture);
			return (DateTime.Today - firstLaunch).Days;
		}
	}
}
