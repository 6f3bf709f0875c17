/// <summary>
/// Card setup event for spectators. It leaves select-filter handling empty and turns off
/// unapproved-list setup and card validation. Unlike the replay event, it keeps skill-condition
/// checks and unapproved-card setting on by returning true.
/// </summary>
public class NetworkWatchBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
    public NetworkWatchBattleSetupCardEvent(BattleMgrBase manager, NetworkBattleData data, System.Collections.Generic.List<BattleCardBase> spellChargeCards)
        : base(manager, data, spellChargeCards)
    { }

    protected override void CheckApplySelectFilter(SkillBase skill, NetWorkExecutionInfoCreator executionInfo)
    {
        // 관전은 상대가 기술 선택한 상황을 보여줄 필요가 없으므로
		// 처리하지 않은다.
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
        // Spectating still checks skill conditions on each card, where replay returns false here.
        return true;
    }

    protected override bool IsSettingUnapprovedCard(BattleCardBase card)
    {
        return true;
    }
}
