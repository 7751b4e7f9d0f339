using System;
using UnityEngine;

public class Timer
{
	public Action<TimeSpan> timerUpdateAction;

	public Action timerTriggerAction;

	protected string name;

	protected float delay;

	protected DateTime nextTriggerTime;

	/// <summary>
	/// delay is the seconds between triggers.
	/// </summary>
	public Timer(string name, float delay)
	{
		this.name = name;
		this.delay = delay;
	}

	public void SetNextTriggerTime(DateTime time)
	{
		nextTriggerTime = time;
	}

	/// <summary>
	/// Ticks the timer every frame on the main thread from now on.
	/// </summary>
	public void Start()
	{
		new GameObject(name).AddComponent<Ticker>().timer = this;
	}

	/// <summary>
	/// Once the trigger time is reached, fires and moves the trigger time on by the delay; then
	/// reports the time left.
	/// </summary>
	protected void Tick()
	{
		DateTime now = DateTime.Now;
		if (now >= nextTriggerTime)
		{
			nextTriggerTime = nextTriggerTime.AddSeconds(delay);
			timerTriggerAction?.Invoke();
		}

		timerUpdateAction?.Invoke(nextTriggerTime - now);
	}

	private class Ticker : MonoBehaviour
	{
		public Timer timer;

		private void Update()
		{
			timer.Tick();
		}
	}
}
