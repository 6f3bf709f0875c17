/// <summary>
/// 終了通知用クラス
/// </summary>
public class FreeMatchFinishDetail : MatchFinishBase
{

}
