/// <summary>
/// 未公開カードの追加ターンアクションのアクションクラス
/// </summary>
public class RegisterExtraTurn : RegisterActionBase
{
    public RegisterExtraTurn(int turnNum)
    {
        // Stores the number of extra turns; the value can only be set here.
        ExtraTurnNum = turnNum;
    }

    public int ExtraTurnNum
    {
        get;
        private set;
    }
}
