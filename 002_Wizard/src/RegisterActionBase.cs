using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One action of a network battle that the side sends the battle server for a card the opponent
/// cannot see yet (a card that moved, changed, was drawn at random...).
/// </summary>
public abstract class RegisterActionBase
{
	/// <summary>
	/// The card has no index the server knows (a card made during the action): the index is not
	/// sent.
	/// </summary>
	public bool isNotIndex;

	/// <summary>
	/// The action as the battle server takes it.
	/// </summary>
	public virtual Dictionary<string, object> MakeSendData()
	{
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// Writes the registration to the debug log.
	/// </summary>
	protected void AddActionLog(string text, params object[] values)
	{
		Debug.Log(text + string.Join(" ", System.Array.ConvertAll(values, v => v == null ? "null" : v.ToString())));
	}
}
