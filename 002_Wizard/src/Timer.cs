using System.Collections;
using UnityEngine;

/// <summary>
/// Calls a function once a delay has passed. A Timer counts the frame time it is updated with
/// (see TimerMgr); DelayMethod is the coroutine form.
/// </summary>
public class Timer
{
	public delegate void OnEndDelegate();

	private float _remaining;
	private readonly OnEndDelegate _onEnd;

	public Timer(float delaySeconds, OnEndDelegate onEnd)
	{
		_remaining = delaySeconds;
		_onEnd = onEnd;
	}

	public bool IsEnd { get; private set; }

	/// <summary>Counts down; calls the function once when the delay is over.</summary>
	public void Update(float deltaTime)
	{
		if (IsEnd)
		{
			return;
		}
		_remaining -= deltaTime;
		if (_remaining <= 0f)
		{
			IsEnd = true;
			if (_onEnd != null)
			{
				_onEnd();
			}
		}
	}

	/// <summary>Waits the given seconds, then calls action. Run it as a coroutine.</summary>
	public static IEnumerator DelayMethod(float delayTime, System.Action action)
	{
		yield return new WaitForSeconds(delayTime);
		if (action != null)
		{
			action();
		}
	}
}
