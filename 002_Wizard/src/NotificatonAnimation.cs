using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides notices in one after another: achieved missions and achievements on the battle result,
/// maintenance times on the result and on my page. Exec shows each notice for DISPLAY_TIME
/// seconds and destroys the object at the end.
/// </summary>
public class NotificatonAnimation : MonoBehaviour
{
	public class Param
	{
		public enum Type
		{
			Result = 0,
			MaintenanceOnResult = 1,
			MaintenanceOnHome = 2
		}

		public Type type;

		public string message;

		public Param(Type type, string message)
		{
			this.type = type;
			this.message = message;
		}
	}

	private const float DISPLAY_TIME = 2f;

	[SerializeField]
	private UILabel _messageLabel;

	[SerializeField]
	private UISprite _maintenanceIcon;

	public IEnumerator Exec(List<Param> paramList)
	{
		for (int i = 0; i < paramList.Count; i++)
		{
			yield return StartCoroutine(ShowOne(paramList[i]));
		}
		Object.Destroy(base.gameObject);
	}

	protected IEnumerator ShowOne(Param param)
	{
		Debug.Log("[Notification] " + param.message);
		if (_messageLabel != null)
		{
			_messageLabel.text = param.message;
		}
		if (_maintenanceIcon != null)
		{
			_maintenanceIcon.gameObject.SetActive(param.type != Param.Type.Result);
		}
		yield return new WaitForSeconds(DISPLAY_TIME);
	}
}
