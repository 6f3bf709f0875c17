/*
 * Records an evolution by card index and side, and sends both as idx and isSelf, with the side as
 * 1 or 0.
 */
using System.Collections.Generic;

/// <summary>
/// 進化アクションのアクションクラス
/// </summary>
public class RegisterEvolution : RegisterActionBase
{
    private bool _isSelf;
    private int _idx;

    public RegisterEvolution(bool isSelf, int idx)
    {
        _isSelf = isSelf;
        _idx = idx;
    }

    public override Dictionary<string, object> MakeSendData()
    {
        var prm = new Dictionary<string, object>()
            {
                { RealTimeNetworkBattleAgent.NetworkPram.idx.ToString(), _idx },
                { RealTimeNetworkBattleAgent.NetworkPram.isSelf.ToString(), _isSelf ? 1 : 0},
            };
        return prm;
    }
}
