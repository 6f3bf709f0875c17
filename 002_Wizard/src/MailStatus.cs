using UnityEngine;

public class MailStatus : MonoBehaviour 
{
	public MailStatsType MailStatusType { get; set; }
	public MailType MailFormatType { get; set; }
	public int MailID { get; set; }
	public int LimitType{ get; set; }
	
	/// <summary>
	/// 未読 既読 保護 削除
	/// </summary>
	public enum MailStatsType
	{
		/// <summary>
		/// Values follow declaration order from 0, so inserting a member shifts every later value.
		/// </summary>
		STATE_NOREAD,	// 未読
		STATE_READ,		// 既読
		STATE_PROTECT,	// 保護
		STATE_DELETED	// 削除
	}
	
	/// <summary>
	/// メール
	/// </summary>
	public enum MailType
	{			
		/// <summary>
		/// NONE is 0 and later members count up, so PRESENTALL is 5.
		/// </summary>
		NONE = 0 ,	// 情報なし
		PRESENT, 	// プレゼント
		FRIEND, 	// 友達申請
		MESSAGE,	// メッセージ
		REQUEST,	// メッセージ返信
		PRESENTALL,
	}
}
