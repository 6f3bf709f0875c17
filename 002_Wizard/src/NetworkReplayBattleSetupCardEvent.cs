/*
 * Card setup event for replays. It leaves the per-card skill event setup empty, so replayed cards
 * get no skill events. It also answers false to each overridden hook: the unapproved-list,
 * card-validation, skill-condition and unapproved-card checks.
 */
using System.Collections.Generic;

public class NetworkReplayBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
    public NetworkReplayBattleSetupCardEvent(BattleMgrBase manager, NetworkBattleData data, List<BattleCardBase> spellChargeCards) : base(manager, data, spellChargeCards) { }

    public override void SetupCardSkillEvent(BattleCardBase card)
    {
        // 리플레이는 이벤트를 돌지 않는다.
    }

    protected override bool IsSettingUnapprovedList(SkillBase skill)
    {
        return false;
    }

    protected override bool IsCheckValidateCard()
    {
        return false;
    }

    protected override bool IsCheckSkillConditionCard(BattleCardBase card)
    {
        return false;
    }

    protected override bool IsSettingUnapprovedCard(BattleCardBase card)
    {
        return false;
    }
}
