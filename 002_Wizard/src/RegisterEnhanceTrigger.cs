/*
 * Collects several enhance-related triggers for one action and builds a single parameter
 * dictionary from them. The Setting methods fill in spell-boost targets, revenge, awakening,
 * half-cost, in-hand-resident indexes and summon or play events. Each of these methods also
 * overwrites IsSelf, so the last call decides which side is sent. MakeSendData adds a key only for
 * parts that were set, and adds isSelf every time. CalculationAddFieldCostHalfCard is a standalone
 * helper that tells how a card's move between places changes a half-cost count.
 */
using System.Collections.Generic;

/// <summary>
/// enhanceのアクションを積むクラス
/// </summary>
public class RegisterEnhanceTrigger : RegisterActionBase
{
    /// <summary>
    /// 強化トリガーを送るときのパラメータ
    /// </summary>
    public enum OpponentEnhanceTriggerParameter
    {
        spellboost,
        chargeCount,
        targetIdx,
        revenge,
        awakening,
        halfCost,
        option,
        inHandResident,
        isSelf,
    }

    public enum WhenActionOtherParameter
    {
        whenActionOther,
        type,
        movedIdx,
        isSelf,
        targetIdx,
    }

    /// <summary>
    /// カード毎ではなく情報をそのまま
    /// </summary>
    public class WhenAction
    {
        public WhenActionType Type;
        public int            MoveIndex;
        public bool           MoveCardIsPlayer;
        /// <summary>
        /// Starts empty when SettingWhenAction creates the object and is filled through
        /// AddWhenActionTarget.
        /// </summary>
        public List<int>      TargetIdxList;

    }

    public enum WhenActionType
    {
        summon,
        play
    }

    private int  _revenge;
    /// <summary>
    /// Set by SettingRevenge; while this is true, revenge is sent even if its value is 0. Awakening
    /// works the same way.
    /// </summary>
    private bool _revengeFlag;

    private int  _awakening;
    private bool _awakeningFlag;

    public List<int> SpellBoostIndexList
    {
        get;
        private set;
    }

    public bool IsSelf
    {
        get;
        private set;
    }

    //inhandレゼント関連のデータ
    public bool IsInHandRegident
    {
        get;
        private set;
    }

    public List<int> InHandRegidentList
    {
        get;
        private set;
    }

    /// <summary>
    /// Sent only when it is not 0, unlike revenge and awakening, which rely on their flags.
    /// </summary>
    public int _halfCost
    {
        get;
        private set;
    }

    //可変生成アクション用データ
    public WhenAction WhenActionData
    {
        get;
        private set;
    }

    public override Dictionary<string, object> MakeSendData()
    {
        var prm = new Dictionary<string, object>();


        if (SpellBoostIndexList != null && SpellBoostIndexList.Count >= 1)
        {
            // The spell-boost indexes are copied into a List<object> before sending. A null or
            // empty list leaves the key out.
            List<object> _indList = new List<object>();
            foreach (var ind in SpellBoostIndexList)
            {
                _indList.Add(ind);
            }

            prm.Add(OpponentEnhanceTriggerParameter.spellboost.ToString(), _indList);
        }


        if (_revengeFlag)
        {
            prm.Add(OpponentEnhanceTriggerParameter.revenge.ToString(), _revenge);
        }

        if (_awakeningFlag)
        {
            prm.Add(OpponentEnhanceTriggerParameter.awakening.ToString(), _awakening);
        }

        if (_halfCost != 0)
        {
            prm.Add(OpponentEnhanceTriggerParameter.halfCost.ToString(), _halfCost);
        }

        // IsInHandRegident is only set together with the list, so the list is non-null here.
        if (IsInHandRegident)
        {
            List<object> indList = new List<object>();
            foreach (var ind in InHandRegidentList)
            {
                indList.Add(ind);
            }
            prm.Add(OpponentEnhanceTriggerParameter.inHandResident.ToString(), indList);
        }

        // The summon or play event goes out as a nested dictionary, and its type is the enum name,
        // so "summon" or "play".
        if (WhenActionData != null)
        {
            Dictionary<string, object> tempDic = new Dictionary<string, object>();
            tempDic.Add(WhenActionOtherParameter.type.ToString(), WhenActionData.Type.ToString());
            tempDic.Add(WhenActionOtherParameter.movedIdx.ToString(), WhenActionData.MoveIndex);
            tempDic.Add(WhenActionOtherParameter.isSelf.ToString(), WhenActionData.MoveCardIsPlayer ? 1 : 0);
            tempDic.Add(WhenActionOtherParameter.targetIdx.ToString(), WhenActionData.TargetIdxList);
            prm.Add(WhenActionOtherParameter.whenActionOther.ToString(), tempDic);
        }

        prm.Add(OpponentEnhanceTriggerParameter.isSelf.ToString(), IsSelf ? 1 : 0);
        return prm;
    }

    public void SettingSpellBoostList(List<BattleCardBase> cardList, bool isPlayer)
    {
        // Replaces any earlier list rather than appending to it.
        SpellBoostIndexList = new List<int>();
        foreach (BattleCardBase card in cardList)
        {
            SpellBoostIndexList.Add(card.Index);
        }

        IsSelf = isPlayer;
    }

    /// <summary>
    /// mintで、スペルブーストリストに個別に情報を追加するためのもの
    /// </summary>
    /// <param name="card"></param>
    public void SettingSpellBoost(BattleCardBase card)
    {
        // Needs SpellBoostIndexList to exist first, from InitSpellBoostList or
        // SettingSpellBoostList; before that it is null here.
        SpellBoostIndexList.Add(card.Index);
        IsSelf = card.IsPlayer;
    }

    public void InitSpellBoostList()
    {
        SpellBoostIndexList = new List<int>();
    }


    public void SettingRevenge(int revengeNum, bool isSelfFlag)
    {
        _revenge = revengeNum;
        _revengeFlag = true;
        IsSelf = isSelfFlag;
    }

    public void SettingAwakening(int awakeningNum, bool isSelfFlag)
    {
        _awakening = awakeningNum;

        _awakeningFlag = true;
        IsSelf = isSelfFlag;
    }

    public void SettingHalfCost(int halfCostNum, bool isSelfFlag)
    {
        _halfCost = halfCostNum;
        IsSelf = isSelfFlag;
    }

    public void SettingInHandRegident(int index, bool isSelfFlag)
    {
        if (InHandRegidentList == null)
        {
            InHandRegidentList = new List<int>();
        }

        // Indexes accumulate across calls, and duplicates are kept.
        InHandRegidentList.Add(index);
        IsInHandRegident = true;
        IsSelf = isSelfFlag;
    }


    public void SettingWhenAction(WhenActionType type, int moveIndex, bool moveCardIsPlayer, bool isPlayer)
    {
        // The object is created on the first call only, so later calls overwrite the type and
        // moved card but keep targets already added.
        if (WhenActionData == null)
        {
            WhenActionData = new WhenAction();
            WhenActionData.TargetIdxList = new List<int>();
        }
        WhenActionData.Type = type;
        WhenActionData.MoveIndex = moveIndex;
        WhenActionData.MoveCardIsPlayer = moveCardIsPlayer;

        IsSelf = isPlayer;
    }

    public void AddWhenActionTarget(int cardIndex)
    {
        // Requires SettingWhenAction to have run first, since WhenActionData is null before that.
        WhenActionData.TargetIdxList.Add(cardIndex);
    }

    /// <summary>
    /// Returns +1 when a card goes from stock or hand onto the field and -1 when it leaves the
    /// field. Any other move returns 0. A non-zero value is returned only if the card's active
    /// skills include a half-cost cost-change skill that targets the hand and applies to both
    /// players; otherwise the result is 0.
    /// </summary>
    public static int CalculationAddFieldCostHalfCard(BattleCardBase skillCard, RealTimeNetworkBattleAgent.NetworkCardPlaceState fromStatus, RealTimeNetworkBattleAgent.NetworkCardPlaceState toStatus)
    {
        int _costValue = 0;
        // From-places other than stock, hand and field leave the value at 0, so the result is 0 as
        // well.
        switch (fromStatus)
        {
            case RealTimeNetworkBattleAgent.NetworkCardPlaceState.Stock:
            case RealTimeNetworkBattleAgent.NetworkCardPlaceState.Hand:
                if (toStatus == RealTimeNetworkBattleAgent.NetworkCardPlaceState.Field)
                {
                    _costValue = 1;
                }
                else
                {
                    return 0;
                }
                break;
            case RealTimeNetworkBattleAgent.NetworkCardPlaceState.Field:
                if (toStatus != RealTimeNetworkBattleAgent.NetworkCardPlaceState.Field)
                {
                    _costValue = -1;
                }
                else
                {
                    return 0;
                }
                break;
        }

        SkillCollectionBase skillCollection = null;
        // An evolved card is checked against its evolution skills, and any other card against its
        // normal skills.
        if (skillCard.IsEvolution)
        {
            skillCollection = skillCard.EvolutionSkills;
        }
        else
        {
            skillCollection = skillCard.Skills;
        }

        foreach (SkillBase skill in skillCollection)
        {
            Skill_cost_change costSkill = skill as Skill_cost_change;
            if (costSkill == null)
            {
                continue;
            }

            if (!costSkill.IsHalfCostSkill())
            {
                continue;
            }
            if (!(skill.ApplyingTargetFilter is SkillTargetHandFilter))
            {
                continue;
            }
            if (!(skill.ApplyBattlePlayerFilter is BothBattlePlayerFilter))
            {
                continue;
            }

            // The first matching skill decides the result; for example, a hand-to-field move with
            // such a skill returns 1.
            return _costValue;
        }

        return 0;
    }

}
