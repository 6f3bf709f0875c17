/// <summary>
/// The user's promotion (rank-up) matches in progress.
/// </summary>
public class UserPromotionMatch
{
	/// <summary>Matches in the series.</summary>
	public int match_count;
	/// <summary>Results so far, one bit per match from the lowest (1 = won).</summary>
	public int battle_result;
	public int win;
	public int lose;
	/// <summary>True while a promotion series is running.</summary>
	public bool is_promotion;
}
