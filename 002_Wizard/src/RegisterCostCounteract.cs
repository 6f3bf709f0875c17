/*
 * Holds a cost reset on one card and sends the card's index, the cost value under the element key,
 * and the side as 1 or 0.
 */
using System.Collections.Generic;

/// <summary>
/// 未公開カードのコストがリセットされるアクション
/// </summary>
public class RegisterCostCounteract : RegisterActionBase
{
    // プロパティの詳細
    public enum CostCounteractListParameter
    {
        idx,
        element,
        isSelf,
    }

    private int _costIndex;
    private int _index;
    private bool _isSelf;


    public RegisterCostCounteract(BattleCardBase Card, int cost)
    {
        if (Card == null)
        {
            // A null card is marked with index -1, which keeps idx out of the sent data, and
            // isSelf is then sent as 0.
            _index = -1;
            _isSelf = false;
        }
        else
        {
            _index = Card.Index;
            _isSelf = Card.IsPlayer;
        }
        _costIndex = cost;
    }

    public override Dictionary<string, object> MakeSendData()
    {

        Dictionary<string, object> _retryParam = new Dictionary<string, object>();

        if (_index != -1)
        {
            _retryParam.Add(CostCounteractListParameter.idx.ToString(), _index);
        }

        _retryParam.Add(CostCounteractListParameter.element.ToString(), _costIndex);
        _retryParam.Add(CostCounteractListParameter.isSelf.ToString(), _isSelf ? 1 : 0);

        return _retryParam;
    }
}
