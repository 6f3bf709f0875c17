/// <summary>
/// Carries battle_state and matching_state as raw integers, both zero until they are set.
/// </summary>
public class RankBattleMatchingDetail
{
    public int battle_state;
    public int matching_state;
}
