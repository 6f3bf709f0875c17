/// <summary>
/// 終了通知用クラス
/// </summary>
public class FreeBattleFinish : HeaderData
{
	/// <summary>
	/// レスポンスデータ本体
	/// </summary>
	public FreeBattleFinishDetail data;
}

/// <summary>
/// 終了通知用クラス
/// </summary>
public class FreeBattleFinishDetail
{
	/// <summary>
	/// バトルの状態
	/// </summary>
	public int battle_state;
	/// <summary>
	/// A raw int kept beside battle_state, with no mapping.
	/// </summary>
	public int matching_state;
}
