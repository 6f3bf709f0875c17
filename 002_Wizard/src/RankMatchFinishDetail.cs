/// <summary>
/// Battle and master points each arrive as separate before, gained and after values; nothing here
/// works one out from the others, so each must come filled.
/// </summary>
public class RankMatchFinishDetail : MatchFinishBase
{
	/// <summary>
	/// 以前に所持していたバトルポイント
	/// </summary>
	public int before_battle_point;

	/// <summary>
	/// ユーザーのランク
	/// </summary>
	public int user_rank;

	/// <summary>
	/// 今回に新規に所持したバトルポイント
	/// </summary>
	public int battle_point;

	/// <summary>
	/// 現在所持しているバトルポイント
	/// </summary>
	public int after_battle_point;

    /// <summary>
    /// 以前に所有していたマスターポイント
    /// </summary>
    public int before_master_point;

    /// <summary>
    /// 今回新規に所有したマスターポイント
    /// </summary>
    public int master_point;

    /// <summary>
    /// 現在保有しているマスターポイント
    /// </summary>
    public int after_master_point;

    /// <summary>
    /// 連勝数
    /// </summary>
    public int successive_win_number;

    /// <summary>
    /// 連勝ボーナス
    /// </summary>
    public int successive_win_bonus;

    /// <summary>
    /// ランク対戦の累計試合数
    /// </summary>
    public int user_rank_total_match_count;

    /// <summary>
    /// ランク対戦の累計勝利数
    /// </summary>
    public int user_rank_total_win_count;

	/// <summary>
	/// 昇格試合の情報
	/// </summary>
	public UserPromotionMatch user_promotion_match;
}
