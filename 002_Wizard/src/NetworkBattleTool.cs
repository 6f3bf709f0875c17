/*
 * Turns card indices carried in network messages into card objects or place states for a battle
 * player. Each lookup walks the player's zones in one fixed order: hand, deck, in-play (including
 * the class entry), cemetery, banish. The two target methods read target entries from an action
 * dictionary and route each to the enemy or the local player, in opposite ways from each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions;
public class NetworkBattleTool
{
    /// <summary>
    /// The first zone holding the index decides the result, and None is returned when no zone has
    /// it. Hand, deck and in-play use SingleOrDefault, which throws if two cards there share the
    /// index; cemetery and banish use FirstOrDefault and take the first.
    /// </summary>
    public static RealTimeNetworkBattleAgent.NetworkCardPlaceState GetCardPlaceState(BattlePlayerBase player, int index)
    {
        RealTimeNetworkBattleAgent.NetworkCardPlaceState returnState = RealTimeNetworkBattleAgent.NetworkCardPlaceState.None;

        if (player.HandCardList != null && player.HandCardList.SingleOrDefault(c => c.Index == index) != null) { returnState = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Hand; }
        else if (player.DeckCardList != null && player.DeckCardList.SingleOrDefault(c => c.Index == index) != null) { returnState = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Stock; }
        else if (player.ClassAndInPlayCardList != null && player.ClassAndInPlayCardList.SingleOrDefault(c => c.Index == index) != null) { returnState = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Field; }
        else if (player.CemeteryList != null && player.CemeteryList.FirstOrDefault(c => c.Index == index) != null) { returnState = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Cemetery; }
        else if (player.BanishList != null && player.BanishList.FirstOrDefault(c => c.Index == index) != null) { returnState = RealTimeNetworkBattleAgent.NetworkCardPlaceState.Banish; }
        return returnState;
    }

    /// <summary>
    /// A later zone is searched only while the result is still null, so a card found in the hand
    /// stops the search; the result stays null if every list is null or no search finds the card.
    /// </summary>
    public static BattleCardBase GetIndexToCardBase(BattleMgrBase battleManagerBase, BattlePlayerBase player, int index)
    {
        BattleCardBase returnCardBase = null;
        if (player.HandCardList != null) { returnCardBase = battleManagerBase.GetBattleCardIdx(player.HandCardList, index); }
        if (returnCardBase == null) { if (player.DeckCardList != null) { returnCardBase = battleManagerBase.GetBattleCardIdx(player.DeckCardList, index); } }
        if (returnCardBase == null) { if (player.ClassAndInPlayCardList != null) { returnCardBase = battleManagerBase.GetBattleCardIdx(player.ClassAndInPlayCardList, index); } }
        if (returnCardBase == null) { if (player.CemeteryList != null) { returnCardBase = battleManagerBase.GetBattleCardIdx(player.CemeteryList, index); } }
        if (returnCardBase == null) { if (player.BanishList != null) { returnCardBase = battleManagerBase.GetBattleCardIdx(player.BanishList, index); } }
        return returnCardBase;
    }

    public static List<BattleCardBase> GetOpposingCardObjTarget(BattleMgrBase battleManagerBase, Dictionary<string, object> actions)
    {
        // Each element of the targetList value must be a dictionary with targetIdx and isSelf
        // entries; a missing key throws, and Convert.ToInt32 accepts boxed numbers or numeric
        // strings.
        var targetList = actions[RealTimeNetworkBattleAgent.NetworkPram.targetList.ToString()];
        List<BattleCardBase> returnData = new List<BattleCardBase>();
        foreach (var case1 in (targetList as List<object>))
        {
            var target = case1 as Dictionary<string, object>;
            int targetIdx = Convert.ToInt32(target[RealTimeNetworkBattleAgent.NetworkPram.targetIdx.ToString()]);
            int isSelf = Convert.ToInt32(target[RealTimeNetworkBattleAgent.NetworkPram.isSelf.ToString()]);
            BattleCardBase addCardObj = null;
            // isSelf 1 or more searches every zone of BattleEnemy, while any other value looks
            // only at BattlePlayer's in-play cards.
            if (isSelf >= 1) { addCardObj = GetIndexToCardBase(battleManagerBase, (battleManagerBase.BattleEnemy), targetIdx); }
            else { addCardObj = battleManagerBase.GetBattleCardIdx(battleManagerBase.BattlePlayer.ClassAndInPlayCardList, targetIdx); }
            // Unfound targets are still added as null, so the list keeps one entry per target, in
            // message order.
            returnData.Add(addCardObj);
        }
        return returnData;
    }

    public static List<BattleCardBase> GetPlayingCardObjTarget(BattleMgrBase battleManagerBase, Dictionary<string, object> actions)
    {
        // Every value in the dictionary is treated as a target list, not just one key; for
        // example, lists of two and one targets give three results, in enumeration order.
        var TargetList = actions.Values;
        List<BattleCardBase> returnData = new List<BattleCardBase>();
        foreach (var targetList in TargetList)
        {
            foreach (var case1 in (targetList as List<object>))
            {
                var target = case1 as Dictionary<string, object>;
                int targetIdx = Convert.ToInt32(target[RealTimeNetworkBattleAgent.NetworkPram.targetIdx.ToString()]);
                int isSelf = Convert.ToInt32(target[RealTimeNetworkBattleAgent.NetworkPram.isSelf.ToString()]);
                BattleCardBase addCardObj = null;
                // Routing here is the reverse of GetOpposingCardObjTarget: isSelf 1 or more checks
                // only the enemy's in-play cards, and any other value searches every zone of
                // BattlePlayer.
                if (isSelf >= 1) { addCardObj = battleManagerBase.GetBattleCardIdx(battleManagerBase.BattleEnemy.ClassAndInPlayCardList, targetIdx); }
                else { addCardObj = GetIndexToCardBase(battleManagerBase, (battleManagerBase.BattlePlayer), targetIdx); }
                
                returnData.Add(addCardObj);
            }
        }
        return returnData;
    }
}
