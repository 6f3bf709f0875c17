/// <summary>
/// 通常報酬情報
/// </summary>
public class MailResult : Reward
{
	/// <summary>
	/// 獲得したメールのID
	/// </summary>
	public int mail_id;
}
