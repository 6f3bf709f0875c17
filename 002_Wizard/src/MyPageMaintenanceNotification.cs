using System.Collections;
using UnityEngine;

/// <summary>
/// The maintenance notice of my page: shows one notice and removes itself.
/// </summary>
public class MyPageMaintenanceNotification : NotificatonAnimation
{
	public IEnumerator Show(NotificatonAnimation.Param param)
	{
		yield return StartCoroutine(ShowOne(param));
		Object.Destroy(base.gameObject);
	}
}
