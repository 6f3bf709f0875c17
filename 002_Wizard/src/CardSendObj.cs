/*
 * Holds one card's network transfer data: its index and id, whether it belongs to the local side,
 * the place it leaves and enters, before and after values, and two further ints with no default. A
 * nested enum supplies a condition flag.
 */
using UnityEngine;
using Extensions;

public class CardSendObj
{
    public int index;
    public int id;
    public int before;
    public int after;
    public bool isSelf;
    public int afterCost;
    public RealTimeNetworkBattleAgent.NetworkCardPlaceState fromStatus;
    public RealTimeNetworkBattleAgent.NetworkCardPlaceState toStatus;
    public int skillCardIdx;
    /// <summary>
    /// Every parameter is optional, so a bare call gives zeros, false and Field to Field; afterCost
    /// and skillCardIdx are never set here and keep their default of 0.
    /// </summary>
    public CardSendObj
        (
            int _index = 0,
            int _id = 0,
            bool _isSelf = false,
            RealTimeNetworkBattleAgent.NetworkCardPlaceState _from = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Field,
            RealTimeNetworkBattleAgent.NetworkCardPlaceState _to = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Field,
            int _before = 0,
            int _after = 0
        )
    {
        index = _index;
        id = _id;
        isSelf = _isSelf;
        toStatus = _to;
        fromStatus = _from;
        before = _before;
        after = _after;
    }
    public enum ConditionState
    {
        FewCost = 1,
    }
}
