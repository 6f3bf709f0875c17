using UnityEngine;

/// <summary>
/// One state of a MecanimSceneBase: its object is shown while the state is current.
/// </summary>
public class MecanimStateBase : MonoBehaviour
{
	public virtual void OnEnter()
	{
		base.gameObject.SetActive(true);
	}

	public virtual void OnExit()
	{
		base.gameObject.SetActive(false);
	}
}
