/// <summary>
/// クエストの情報
/// </summary>
public class QuestInfo : HeaderData
{
    /// <summary>
    /// クエストに関する情報が入る
    /// </summary>
    public QuestInfoDetail data = null;
}
