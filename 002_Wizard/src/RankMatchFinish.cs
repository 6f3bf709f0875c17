/// <summary>
/// Extends HeaderData and carries a RankMatchFinishDetail payload in data, which stays null until
/// assigned.
/// </summary>
public class RankMatchFinish : HeaderData
{
    public RankMatchFinishDetail data;
}
