using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// A network battle's watch over time: once started, after its limit (real seconds) passes
/// without a restart it raises OnDisp (show the notice); EraseDisp takes the notice back
/// (OnErase). Stopping cancels the wait; finishing ends the checker for good.
/// </summary>
public class NetworkIntervalChecker
{
	private readonly float _limitSeconds;
	private Coroutine _coroutine;
	private bool _isFinished;

	public event Action OnDisp;
	public event Action OnErase;

	public NetworkIntervalChecker(float limitSeconds)
	{
		_limitSeconds = limitSeconds;
	}

	/// <summary>The notice is shown.</summary>
	public bool isDisp { get; private set; }

	public bool IsStarted()
	{
		return _coroutine != null;
	}

	/// <summary>Starts the wait again from now.</summary>
	public void StartChecker()
	{
		if (_isFinished)
		{
			return;
		}
		StopChecker();
		_coroutine = BattleCoroutine.GetInstance().StartCoroutine(Wait());
	}

	public void StopChecker()
	{
		if (_coroutine != null)
		{
			BattleCoroutine.GetInstance().StopCoroutine(_coroutine);
			_coroutine = null;
		}
	}

	/// <summary>Takes the notice back when it is shown.</summary>
	public void EraseDisp()
	{
		if (!isDisp)
		{
			return;
		}
		isDisp = false;
		if (OnErase != null)
		{
			OnErase();
		}
	}

	public void FinishChecker()
	{
		StopChecker();
		EraseDisp();
		_isFinished = true;
	}

	private IEnumerator Wait()
	{
		var watch = Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < _limitSeconds)
		{
			yield return null;
		}
		_coroutine = null;
		isDisp = true;
		if (OnDisp != null)
		{
			OnDisp();
		}
	}
}
