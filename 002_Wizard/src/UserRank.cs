/// <summary>
/// The user's rank match standing from the load reply.
/// </summary>
public class UserRank
{
	/// <summary>
	/// Grand master progress: targets and the master points of the recent seasons.
	/// </summary>
	public class GrandMasterData
	{
		/// <summary>Seasons the grand master promotion counts.</summary>
		public const int SEASON_MAX = 3;

		public bool IsGrandMasterAvailability;
		public int targetMasterPoint;
		public int currentMasterPoint;
		public int targetMasterPointOfMonth;
		public int targetMasterPointOfPeriod;
		/// <summary>Ranking period id of each season; masterPoint holds its points.</summary>
		public int[] period = new int[SEASON_MAX];
		public int[] masterPoint = new int[SEASON_MAX];
	}

	public int rank;
	public string rank_name = string.Empty;
	public int battle_point;
	public int master_point;
	public int until_next_rank_point;
	public int next_rank_necessary_point;
	public int successive_win_number;
	/// <summary>1 while a promotion series is running.</summary>
	public int is_promotion;
	public bool is_master_rank;
	public bool is_grand_master_rank;
	public int rank_match_total_count;
	public int rank_match_total_win_count;
	public GrandMasterData grandMasterData = new GrandMasterData();
}
