/// <summary>
/// Extends HeaderData and carries the matching detail in data, which stays null until assigned.
/// </summary>
public class RankBattleMatching : HeaderData
{
    public RankBattleMatchingDetail data;
}
