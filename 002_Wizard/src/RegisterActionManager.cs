using System.Collections.Generic;

/// <summary>
/// The registered actions of the player's current action in a network battle (cards its skills
/// made, moved or changed): they go with the action's message and are then cleared.
/// </summary>
public class RegisterActionManager
{
	private readonly List<RegisterActionBase> _actions = new List<RegisterActionBase>();

	public void Register(RegisterActionBase action)
	{
		if (action != null)
		{
			_actions.Add(action);
		}
	}

	public bool IsEmpty
	{
		get { return _actions.Count == 0; }
	}

	/// <summary>The registered actions as the message carries them; the list is cleared.</summary>
	public List<Dictionary<string, object>> TakeSendData()
	{
		var list = new List<Dictionary<string, object>>();
		foreach (RegisterActionBase action in _actions)
		{
			list.Add(action.MakeSendData());
		}
		_actions.Clear();
		return list;
	}
}
