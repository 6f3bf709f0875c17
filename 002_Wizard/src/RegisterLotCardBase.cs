/*
 * Describes a random card draw or search. The constructor stores the first random value, the
 * origin and destination places, the first target index and the card that caused the draw.
 * SettingLotStatusToSearchSkill then reads the skill's card filters into conditions: clan, tribe,
 * cost and attack text, card types, excluded ids and a no-duplicate rule. Later random values and
 * targets are appended. Follow-up actions for each drawn card are grouped in MoveActionList, where
 * Replaceable_CardMoveToCostChange moves each cost change ahead of its card's state change.
 */
using System.Collections.Generic;

/// <summary>
/// カードを引くアクションのクラス
/// </summary>
public class RegisterLotCardBase : RegisterActionBase
{
    // プロパティの詳細
    public enum LotMoveParamater
    {
        rand,
        isSelf,
        from,
        library_type,
        char_type,
        clan,
        tribe,
        excludeList, //除外対象のカードのリスト
        duplication, //縛り対象
        cost, // 縛り対象(指定コストのカードを引く)
        atk,
        exec_order,
    }

    public enum Duplication_StatusKind
    {
        NONE, cost, card_id,
    }

    /// <summary>
    /// Set only when a filter yields something other than NONE, so it keeps the last such value.
    /// </summary>
    public SPECIAL_LIBRARY SpecialLibrary;

    public RegisterLotCardBase(double rand, bool isplayer, RealTimeNetworkBattleAgent.NetworkCardPlaceState from,
        RealTimeNetworkBattleAgent.NetworkCardPlaceState to, int targetIdx, BattleCardBase skillCard)
    {
        RandomList = new List<double>();
        RandomList.Add(rand);
        IsSelf = isplayer;
        FromPlaceState = from;
        ToPlaceState = to;
        TargetIndexList = new List<int>();
        TargetIndexList.Add(targetIdx);
        lotSkillCard = skillCard;
        ExcludeList = new List<int>();
        MoveActionList = new List<List<RegisterActionBase>>();
    }

    public List<double> RandomList
    {
        get;
        private set;
    }

    public bool IsSelf
    {
        get;
        private set;
    }

    public RealTimeNetworkBattleAgent.NetworkCardPlaceState FromPlaceState
    {
        get;
        private set;
    }

    public List<CARD_TYPE> CharaTypeList
    {
        get;
        private set;
    }

    public int Tribe//CardBasePrm.TribeTypeでresponseに載せる値とぴったしなのでintにした
    {
        get;
        private set;
    }

    public int Clan
    {
        get;
        private set;
    }

    public List<int> ExcludeList
    {
        get;
        private set;
    }

    public Duplication_StatusKind Duplication
    {
        get;
        private set;
    }

    public string Cost
    {
        get;
        private set;
    }

    public string Atk
    {
        get;
        private set;
    }

    public List<List<RegisterActionBase>> MoveActionList
    {
        get;
        private set;
    }

    public RealTimeNetworkBattleAgent.NetworkCardPlaceState ToPlaceState
    {
        get;
        private set;
    }

    public SkillBase LotSkillBase
    {
        get;
        private set;
    }

    /// <summary>
    /// バトルカードのインデックスのリスト
    /// </summary>
    public List<int> TargetIndexList
    {
        get;
        private set;
    }

    /// <summary>
    /// このアクションを起こしたカード
    /// </summary>
    public BattleCardBase lotSkillCard
    {
        get;
        private set;
    }

    /// <summary>
    /// 抽選条件のスキルの情報からステータスを決める
    /// </summary>
    /// <param name="mgr">バトルマネージャー</param>
    /// <param name="skill">skill.</param>
    /// <param name="destroyLotCount">消滅カードの枚数</param>
    /// <param name="unapprovedCard">不正なID判定になったカード</param>
    public void SettingLotStatusToSearchSkill(BattleMgrBase mgr, SkillBase skill, int destroyLotCount, CardDataModel unapprovedCard)
    {
        // Clan starts at -1 so that it stays -1 when there is no clan filter. CharaTypeList is
        // rebuilt, while ExcludeList keeps ids from earlier calls.
        Clan = -1;
        CharaTypeList = new List<CARD_TYPE>();
        foreach (ISkillCardFilter filter in skill.ApplyCardFilterList)
        {
            // This test depends only on the skill, so for such skills the cost comes from the
            // destroyed count on every pass and cost filters are ignored. With no filters at all,
            // Cost is never set.
            if (RegisterTool.IsCostFromSkillDestroyed(skill))
            {
                Cost = RegisterTool.MakeCostFromSkillDestroyed(mgr, IsSelf, destroyLotCount, unapprovedCard);
            }
            else if (filter is SkillParameterCostFilter)
            {
                SkillParameterCostFilter costFilter = filter as SkillParameterCostFilter;
                Cost = RegisterTool.MakeCostFilterText(skill, costFilter);
            }

            if (filter is SkillParameterOffenseFilter)
            {
                SkillParameterOffenseFilter OffenseFilter = filter as SkillParameterOffenseFilter;
                Atk = RegisterTool.MakeOffenseFilterText(skill, OffenseFilter);
            }

            if (filter is SkillClanFilter)
            {
                SkillClanFilter clanFilter = filter as SkillClanFilter;
                Clan = (int)clanFilter._clan;
            }

            if (filter is SkillParameterIdFilter)
            {
                SkillParameterIdFilter idFilter = filter as SkillParameterIdFilter;
                // Only not-equal id filters add to ExcludeList, and int.Parse throws if the id is
                // not a number.
                if (idFilter.GetOptionText() == "!=")
                {
                    ExcludeList.Add(int.Parse(idFilter.GetFilterId()));
                }
            }

            RegisterTool.SearchSkillFilterToCardTypeList(CharaTypeList, filter);

            if (filter is SkillTribeFilter)
            {
                SkillTribeFilter tribeFilter = filter as SkillTribeFilter;
                Tribe = (int)tribeFilter._type;
            }

            //libraryTypeがun_withered_forest_giftの時はspecicalLibraryに発生アクションの共通カード情報をつめたい
            var cardType = CARD_TYPE.NON;
            // The card type used is the last one added so far; when there is none, it stays
            // CARD_TYPE.NON.
            if(CharaTypeList.Count >= 1)
            {
                cardType = CharaTypeList[CharaTypeList.Count - 1];
            }
            SPECIAL_LIBRARY special = RegisterTool.CalculationCardSkillType(filter, cardType);
            if(special != SPECIAL_LIBRARY.NONE)
            {
                SpecialLibrary = special;
            }
        }

        // Without either no-duplication select filter, Duplication keeps its earlier value, which
        // is NONE by default.
        if (skill.ApplySelectFilter is SkillCostNoDuplicationRandomSelectFilter)
        {
            Duplication = Duplication_StatusKind.cost;
        }
        else if (skill.ApplySelectFilter is SkillIdNoDuplicationRandomSelectFilter)
        {
            Duplication = Duplication_StatusKind.card_id;
        }

        LotSkillBase = skill;
    }

    /// <summary>
    /// 指定indexのリストに引いたカードのアクションを追加
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="moveAction">アクション（RegisterStateChangeCardClassが入る模擬定）</param>
    public void SetAction(int index, RegisterActionBase moveAction)
    {
        // Adds at most one inner list, so index may be at most the current count. For example,
        // with 2 lists, index 2 creates a third list, while index 3 throws.
        if (MoveActionList.Count <= index)
        {
            MoveActionList.Add(new List<RegisterActionBase>());
        }
        MoveActionList[index].Add(moveAction);
    }

    //card move とcost changeの順番入れ替え作業
    public void Replaceable_CardMoveToCostChange()
    {
        // In each inner list, a cost change at position i is swapped with the first earlier state
        // change of the same card index and side, so the cost change comes first. For example,
        // [state card 5, other, cost card 5] becomes [cost card 5, other, state card 5].
        foreach (var MoveActionElement in MoveActionList)//アクションの中から
        {
            for (int i = 0; i < MoveActionElement.Count; i++)//コストの位置発見
            {
                if (MoveActionElement[i] is RegisterCostChangeCard)
                {
                    var _tempCostChangeData = MoveActionElement[i] as RegisterCostChangeCard;

                    for (int j = 0; j < i; j++) //ステート移行の場所を更に発見
                    {
                        bool ReplaceFlag = false;

                        if (MoveActionElement[j] is RegisterStateChangeCard)
                        {
                            var _tempStateChangeData = MoveActionElement[j] as RegisterStateChangeCard;

                            if (_tempStateChangeData.StateCard.Index == _tempCostChangeData.Index && _tempStateChangeData.StateCard.IsPlayer == _tempCostChangeData.IsSelf)
                            {
                                ReplaceFlag = true;
                            }
                        }

                        if (ReplaceFlag)
                        {
                            var tempSwap = MoveActionElement[i];
                            MoveActionElement[i] = MoveActionElement[j];
                            MoveActionElement[j] = tempSwap;
                            // After the swap, position i holds the state change, so the outer loop
                            // does not treat it as a cost change again.
                            break; //１回場所が発見されてしまったら、そのまま位置をキープ
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// random値の追加
    /// </summary>
    public void AddRandomList(double randomVal)
    {
        // Appends after the value seeded by the constructor; AddTargetIndex does the same for
        // targets.
        RandomList.Add(randomVal);
    }

    /// <summary>
    /// besからターゲット（抽選したカード）を追加
    /// </summary>
    /// <param name="targetIndex">Target index.</param>
    public void AddTargetIndex(int targetIndex)
    {
        TargetIndexList.Add(targetIndex);
    }
}
