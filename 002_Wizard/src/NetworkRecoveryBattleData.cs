/// <summary>
/// Battle data for recovering a network battle. It reuses the watch-mode flow, but sets the enemy's
/// first turn before the base handling of received data and builds recovery-specific replacement
/// cards.
/// </summary>
public class NetworkRecoveryBattleData : NetworkWatchBattleData
{
    public NetworkRecoveryBattleData(BattleMgrBase battleMgr)
        : base(battleMgr)
    {
    }

    public override void BeforeSettingReceiveData()
    {
        // 배틀 복구는 상대 카드 association이 set이 되어있지않다.
        // 이 정보셋팅을 마무리한 후에 셋팅.
        SetEnemyFirstTurn();

        // The base handling runs only after the first-turn setting is done.
        base.BeforeSettingReceiveData();
    }

    protected override ReplaceReceivedCard CreateReplaceReceivedCard(CardDataModel cardData)
    {
        // Passes the received card's index, id, play cost, attack and life bonuses and both clan
        // values into the recovery card.
        return new RecoveryReplaceReceivedCard(_battleMgr, cardData.Index, cardData.CardId, cardData.playCardCost, cardData.AddAtk, cardData.AddLife, cardData.Clan, cardData.SetClan);
    }
}
