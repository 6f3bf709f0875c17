/// <summary>
/// Extends HeaderData and carries a RankingInfoDetail payload in data, which stays null until
/// assigned.
/// </summary>
public class RankingInfo : HeaderData
{
    public RankingInfoDetail data;
}
