/*
 * Records which side ran out of deck and sends only that side as isSelf, 1 for the player and 0
 * otherwise.
 */
using System.Collections.Generic;

/// <summary>
/// デッキアウトに関する情報を入れるクラス
/// </summary>
public class RegisterDeckOut : RegisterActionBase
{
    private const string DECKOUT = "deckout";

    private bool _isSelf;

    public RegisterDeckOut(bool isSelf)
    {
        _isSelf = isSelf;
    }

    public override Dictionary<string, object> MakeSendData()
    {
        Dictionary<string, object> prm = new Dictionary<string, object>()
        {
            {RealTimeNetworkBattleAgent.NetworkPram.isSelf.ToString(), _isSelf ? 1 : 0}
        };
        return prm;
    }
}
