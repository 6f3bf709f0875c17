/// <summary>
/// フリーマッチの終了通知用クラス
/// </summary>
public class FreeMatchFinish : HeaderData
{
	/// <summary>
	/// The detail type adds nothing beyond MatchFinishBase.
	/// </summary>
	public FreeMatchFinishDetail data;
}
