/// <summary>
/// A present in the user's present box (or its history).
/// </summary>
public class MailData
{
	public int mail_id;
	public string message = string.Empty;
	/// <summary>What is given (Item.Id), which one (card id, ticket id...) and how many.</summary>
	public int reward_type;
	public int reward_id;
	public int reward_count;
	/// <summary>The ticket kind (Item.TicketType) when reward_type is a ticket.</summary>
	public int item_type;
	/// <summary>When it was sent, as shown.</summary>
	public string create_time = string.Empty;
	/// <summary>MAIL_DATA_LIMIT_TYPE of the present.</summary>
	public int limit_type;
	/// <summary>Unix time the present expires (MAIL_LIMIT_TIME only).</summary>
	public long reward_limit_time;
}

/// <summary>
/// Whether a present expires.
/// </summary>
public enum MAIL_DATA_LIMIT_TYPE
{
	MAIL_LIMIT_NONE = 0,
	MAIL_LIMIT_TIME = 1,
}
