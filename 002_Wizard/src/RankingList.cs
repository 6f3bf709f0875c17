/// <summary>One row of an older ranking list (RankingInfoDetail): a player's place and score.</summary>
public class RankingList
{
	public int ranking_rank;

	public long viewer_id;

	public string name;

	public int score;
}
