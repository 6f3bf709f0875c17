using System.Collections.Generic;
/// <summary>
/// メール読取り
/// </summary>
public class ReadMailDetail
{
	/// <summary>
	/// メール受取結果一覧
	/// </summary>
	public List<MailResult> mail_result_list;

    /// <summary>
    /// Holds ReceivedReward items, the same type QuestFinishDetail.Rewards returns.
    /// </summary>
    public List<ReceivedReward> total_recieve_count_list;

	/// <summary>
	/// 未受取プレゼントがあるか
	/// </summary>
	public bool is_unreceived_present;
}
