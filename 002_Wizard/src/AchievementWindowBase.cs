using UnityEngine;

/// <summary>
/// One row of a mission list: the mission's message, its receive button and the line under it.
/// </summary>
public class AchievementWindowBase : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelMessage;
	[SerializeField]
	private GameObject _buttonReceive;
	[SerializeField]
	private GameObject _objectUnderLine;
	[SerializeField]
	private GameObject _objectNew;

	/// <summary>The mission the row shows.</summary>
	public UserMission Mission { get; private set; }

	/// <summary>
	/// Shows a mission. The resource handler keeps what the row loads for the list's lifetime.
	/// </summary>
	public void SetMission(UserMission mission, ResourceHandler resourceHandler, bool isShowReceiveButton, bool isShowUnderLine, bool isNew)
	{
		Mission = mission;
		_labelMessage.text = mission.achieved_message;
		_buttonReceive.SetActive(isShowReceiveButton);
		_objectUnderLine.SetActive(isShowUnderLine);
		_objectNew.SetActive(isNew);
	}
}
