using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs Timers on its owner's frame: Update counts them down by the frame time and drops the
/// ended ones.
/// </summary>
public class TimerMgr
{
	private readonly List<Timer> _timers = new List<Timer>();

	public void Add(Timer timer)
	{
		_timers.Add(timer);
	}

	public void Update()
	{
		// Timers added by a timer's function start counting on the next frame.
		Timer[] running = _timers.ToArray();
		foreach (Timer timer in running)
		{
			timer.Update(Time.deltaTime);
		}
		_timers.RemoveAll(timer => timer.IsEnd);
	}

	/// <summary>Drops every timer without calling it.</summary>
	public void Dispose()
	{
		_timers.Clear();
	}
}
