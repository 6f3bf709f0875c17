using UnityEngine;

/// <summary>
/// Switches between MecanimStateBase states: the current one is shown, the one left is hidden.
/// </summary>
public class MecanimSceneBase : MonoBehaviour
{
	private MecanimStateBase _currentState;

	/// <summary>
	/// Makes state the current one. isForce re-enters a state that is already current; isKeepOld
	/// leaves the old state shown.
	/// </summary>
	public void ChangeState(MecanimStateBase state, bool isForce, bool isKeepOld)
	{
		if (state == _currentState && !isForce)
		{
			return;
		}
		if (_currentState != null && !isKeepOld && _currentState != state)
		{
			_currentState.OnExit();
		}
		_currentState = state;
		if (_currentState != null)
		{
			_currentState.OnEnter();
		}
	}
}
