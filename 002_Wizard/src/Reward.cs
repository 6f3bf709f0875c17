using LitJson;

/// <summary>
/// A reward offered or given (pack bonus, login bonus, total BP reward). Reply keys:
/// reward_type, reward_detail_id, reward_count, item_type.
/// </summary>
public class Reward
{
	public int reward_type;
	public int reward_id;
	public int reward_count;
	public int item_type;

	/// <summary>An empty reward, for holders that fill it themselves (MailResult).</summary>
	public Reward()
	{
	}

	public Reward(JsonData json)
	{
		reward_type = json["reward_type"].ToInt();
		reward_id = json["reward_detail_id"].ToInt();
		reward_count = json["reward_count"].ToInt();
		item_type = json["item_type"].ToInt();
	}
}
