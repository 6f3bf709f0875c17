using LitJson;

/// <summary>
/// A reward the user received (battle, mission, present, arena). Reply keys: reward_type,
/// reward_detail_id, reward_count, item_type, and optionally reward_message and is_usable.
/// </summary>
public class ReceivedReward
{
	/// <summary>What is given (Item.Id), which one and how many.</summary>
	public int reward_type;
	public int reward_id;
	public int reward_count;
	/// <summary>The ticket kind (Item.TicketType) when reward_type is a ticket.</summary>
	public int item_type;
	/// <summary>A title to show with the reward; empty for the screen's own.</summary>
	public string reward_message = string.Empty;

	/// <summary>False when the reward can't be used now (its shortcut buttons are hidden).</summary>
	public bool IsUsable { get; private set; }

	public ReceivedReward(JsonData json)
	{
		reward_type = json["reward_type"].ToInt();
		reward_id = json["reward_detail_id"].ToInt();
		reward_count = json["reward_count"].ToInt();
		item_type = json["item_type"].ToInt();
		if (json.Keys.Contains("reward_message") && json["reward_message"] != null)
		{
			reward_message = json["reward_message"].ToString();
		}
		IsUsable = !json.Keys.Contains("is_usable") || json["is_usable"].ToBoolean();
	}
}
