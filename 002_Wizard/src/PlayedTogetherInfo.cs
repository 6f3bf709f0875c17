/// <summary>
/// 一緒に戦ったことのあるプレイヤー
/// </summary>
public class PlayedTogetherInfo : HeaderData
{
    public PlayedTogetherInfoDetail data;

    /// <summary>
    /// Replaces data with a fresh detail and drops any previous one; the new history list starts
    /// empty.
    /// </summary>
    public void Initialize()
    {
        data = new PlayedTogetherInfoDetail();
    }
}
