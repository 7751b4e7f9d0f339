using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
	/// <summary>
	/// Calls lerp each frame with the time passed over duration, from 0 to 1, then onComplete.
	/// Returns the started routine so that the caller can stop it.
	/// </summary>
	public static IEnumerator StartLerp(this MonoBehaviour behaviour, float duration, Action<float> lerp, Action onComplete)
	{
		IEnumerator routine = Lerp(duration, lerp, onComplete);
		behaviour.StartCoroutine(routine);
		return routine;
	}

	public static void WaitAndStart(this MonoBehaviour behaviour, float delay, Action action)
	{
		behaviour.StartCoroutine(Wait(delay, action));
	}

	private static IEnumerator Lerp(float duration, Action<float> lerp, Action onComplete)
	{
		for (float time = 0; time < duration; time += Time.deltaTime)
		{
			lerp(time / duration);
			yield return null;
		}

		lerp(1);
		onComplete();
	}

	private static IEnumerator Wait(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
