/// <summary>
/// クエストの終了構造体
/// </summary>
public class QuestFinish : HeaderData
{
	/// <summary>
	/// クエストに関する情報が入る
	/// </summary>
    public QuestFinishDetail data;
}
