/// <summary>
/// One rank of the rank table the load reply sends.
/// </summary>
public class RankInfo
{
	public int RankId;
	public string rank_name = string.Empty;
	/// <summary>Points needed within the rank to reach the next.</summary>
	public int necessary_point;
	/// <summary>Points gathered up to the start of this rank.</summary>
	public int accumulate_point;
	/// <summary>Matches of the promotion series, and the wins it needs.</summary>
	public int match_count;
	public int necessary_win;
	/// <summary>Losses that end the promotion series.</summary>
	public int reset_lose;
}
